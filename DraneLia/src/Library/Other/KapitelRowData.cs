namespace DraneLia.Library.Other
{
    /// <summary>
    /// One chapter of a theory lesson in the chapter picker (KapitelClick).
    /// </summary>
    public class KapitelRowData
    {
        public int id { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
