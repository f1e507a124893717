// Stands in for Xamarin.Contacts (Xamarin.Mobile): AddressBook reads the phone's contacts provider.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Xamarin.Contacts
{
    public enum PhoneType { Home, HomeFax, Work, WorkFax, Pager, Mobile, Other }
    public class Phone { public string Number { get; set; } public PhoneType Type { get; set; } public string Label { get; set; } }
    public class Email { public string Address { get; set; } }
    public class Contact
    {
        public string Id { get; set; } public string DisplayName { get; set; }
        public string Prefix { get; set; } public string FirstName { get; set; } public string LastName { get; set; } public string Suffix { get; set; }
        public IEnumerable<Phone> Phones { get; set; } = new List<Phone>();
        public IEnumerable<Email> Emails { get; set; } = new List<Email>();
    }
    /// <summary>The phone's contacts, read from the contacts provider each time it is enumerated.</summary>
    public class AddressBook : IEnumerable<Contact>
    {
        public AddressBook(Context context) { }
        public IEnumerator<Contact> GetEnumerator()
        {
            // Any phone that is not mobile gets PhoneType.Other here, while the library maps home,
            // work, fax and pager numbers to their own types.
            var list = ContactsStore.Load().Contacts().Select(c => new Contact
            {
                Id = c.Id, DisplayName = c.DisplayName, Prefix = c.Prefix, FirstName = c.GivenName, LastName = c.FamilyName, Suffix = c.Suffix,
                Phones = c.Phones.Select(p => new Phone { Number = p.Number, Label = p.Type, Type = p.Type == "mobile" || p.Type == "2" ? PhoneType.Mobile : PhoneType.Other }).ToList(),
                Emails = c.Emails.Select(e => new Email { Address = e }).ToList(),
            }).ToList();
            return list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
