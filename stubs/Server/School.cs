// Stand-in replacement of the school's web service: the stored school data and the answer to every call.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraneLia.Server
{
    /// <summary>
    /// The school's data (one JSON file: settings, accounts, and "tables" of rows in the client's wire shape,
    /// the first field of each row being its id) and the answers computed from it. Every call is answered
    /// under one lock; a call that changed the data is written back to the file at once.
    /// </summary>
    public sealed class School
    {
        public string DataFile { get; }
        /// <summary>
        /// The whole file as one JObject; rows are edited in place through references into it, so a
        /// change is part of the data at once.
        /// </summary>
        JObject data;
        /// <summary>
        /// Last-write time of the file when it was last loaded or saved; Load rereads only when the
        /// file's time differs, so hand edits of the file are picked up by the next request.
        /// </summary>
        DateTime loadedStamp;
        /// <summary>
        /// Fields of the request now being answered, set under the lock just before Answer runs.
        /// </summary>
        Dictionary<string, string> form;
        readonly object gate = new();

        /// <summary>Downloads: path -> answer shape; "$name" stands for the rows of table name.</summary>
        static readonly Dictionary<string, string> Downloads = new()
        {
            ["teacher/allteachers"] = "{status:1,data:'$teachers'}",
            ["student/allstudents"] = "'$students'",
            ["schclass/allclasses"] = "'$classes'",
            ["schclass/studentclasses"] = "'$studentclasses'",
            ["price/allprices"] = "'$prices'",
            ["log/alllogs"] = "'$logs'",
            ["lesson/all_lesson"] = "'$lessons'",
            ["lesson/all_lesson_details"] = "'$lessondetails'",
            ["log/alltests"] = "{status:1,test:'$tests',test_detail:'$testdetails'}",
            ["other/allcalendars"] = "'$calendars'",
            ["course/allcourses"] = "'$courses'",
            ["other/allfiliales"] = "'$filiales'",
            ["student/payment_types"] = "'$paymenttypes'",
            ["log/allloginfo"] = "{success:1,data:'$logtypes'}",
            ["lesson/all_lesson_groups"] = "'$theoryclasses'",
            ["vehicle/all"] = "{status:1,data:'$vehicles'}",
            ["driveratings/basedata"] = "{status:1,data:{categories:'$ratingcategories',types:'$ratingtypes',values:'$ratingvalues'}}",
            ["schclass/studentratings"] = "'$ratings'",
            ["lesson/all_knowledge_areas"] = "'$knowledgeareas'",
        };

        /// <summary>Tables whose rows belong to a student: a teacher gets only the rows of his own students.</summary>
        static readonly HashSet<string> StudentTables = new() { "students", "studentclasses", "logs", "testdetails", "lessondetails", "ratings" };

        public School(string dataFile)
        {
            DataFile = Path.GetFullPath(dataFile);
            // A missing data file is seeded from the embedded "sample-school.json" resource; its
            // folder is created first because File.Create does not create directories.
            if (!File.Exists(DataFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DataFile));
                using var sample = typeof(School).Assembly.GetManifestResourceStream("sample-school.json");
                using var file = File.Create(DataFile);
                sample.CopyTo(file);
            }
            Load();
        }

        void Load()
        {
            var stamp = File.GetLastWriteTimeUtc(DataFile);
            // Skips the reread when the file is unchanged since the last load or save.
            if (data != null && stamp == loadedStamp) return;
            // DateParseHandling.None keeps ISO-looking strings as strings instead of DateTime
            // values, so stored texts such as relative "@+N" dates are written back unchanged.
            using var reader = new JsonTextReader(new StringReader(File.ReadAllText(DataFile))) { DateParseHandling = DateParseHandling.None };
            data = JObject.Load(reader);
            loadedStamp = stamp;
        }

        void Save()
        {
            // The new content goes to a side file that is then moved over the data file with
            // overwrite, so the data file is replaced in one step rather than written in place.
            var tmp = DataFile + ".tmp";
            File.WriteAllText(tmp, data.ToString());
            File.Move(tmp, DataFile, true);
            // Taking the stamp of the file just written keeps the next Load from rereading it.
            loadedStamp = File.GetLastWriteTimeUtc(DataFile);
        }

        public async Task HandleAsync(HttpContext ctx)
        {
            // Form keys are matched ignoring case and lose surrounding quotes; TryAdd keeps the
            // first of duplicate keys, and only the first value of each field is used.
            var f = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (ctx.Request.HasFormContentType)
                foreach (var kv in await ctx.Request.ReadFormAsync())
                    f.TryAdd(kv.Key.Trim('"'), kv.Value.FirstOrDefault() ?? "");
            int code; string body;
            // The form is read before the lock because an await cannot appear inside a lock block.
            lock (gate)
            {
                Load();
                form = f;
                (code, body) = Answer(((string)ctx.GetRouteValue("path") ?? "").ToLowerInvariant());
            }
            // A maintenance answer also carries the header MaintenanceMode: 1.
            if (code == 503) ctx.Response.Headers["MaintenanceMode"] = "1";
            ctx.Response.StatusCode = code;
            // The content type follows the body's first character: an object or array is JSON,
            // anything else, such as the bare "1" or "-1" of update_student_detail, is plain text.
            ctx.Response.ContentType = (body.StartsWith('{') || body.StartsWith('[') ? "application/json" : "text/plain") + "; charset=utf-8";
            await ctx.Response.WriteAsync(body);
        }

        /// <summary>A GET answers a stored PNG image (base64 under "images", e.g. the profile picture the login reply names), else 404.</summary>
        public async Task ImageAsync(HttpContext ctx)
        {
            string image;
            // The image key is the route path as sent, not lowercased as in HandleAsync.
            lock (gate) { Load(); image = S(data["images"]?[(string)ctx.GetRouteValue("path") ?? ""]); }
            if (image == null) { ctx.Response.StatusCode = 404; return; }
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(Convert.FromBase64String(image));
        }

        (int, string) Answer(string path)
        {
            // The maintenance flag is checked before anything else, login included.
            if ((bool?)data["maintenance"] == true)
                return (503, "Wartungsarbeiten: Der Dienst ist gleich wieder erreichbar.");
            // Example: "services/tabcontent/student/getstudentbyid/17" leaves the segments
            // student, getstudentbyid, 17, which gives the name "student/getstudentbyid" and args
            // [17]; a non-numeric arg becomes 0.
            var seg = path.Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (seg.FirstOrDefault() == "services") seg.RemoveAt(0);
            if (seg.FirstOrDefault() == "tabcontent") seg.RemoveAt(0);
            if (seg.Count < 2) return (404, "");
            var name = seg[0] + "/" + seg[1];
            var args = seg.Skip(2).Select(a => int.TryParse(a, out var i) ? i : 0).ToArray();
            if (name == "teacher/login") return (200, Login());

            // An empty apikeyfl never matches, and both keys must belong to the same account.
            var account = Accounts.FirstOrDefault(a => F("apikeyfl") != "" && S(a["apikey_fl"]) == F("apikeyfl") && S(a["apikey_tc"]) == F("apikeytc"));
            if (account == null) return (401, Status(0, "Ungültiger API-Schlüssel. Bitte melden Sie sich neu an."));
            int teacher = (int)account["teacher_id"];
            // Downloads only read the data, so they never save.
            if (Downloads.TryGetValue(name, out var shape)) return (200, Fill(JToken.Parse(shape), teacher).ToString(Formatting.None));

            // The deep clone lets Answer save only when Call changed something. A call that
            // answers a negative status still returns HTTP 200, and any rows it changed before
            // deciding are saved.
            var before = data.DeepClone();
            var answer = Call(name, args, teacher);
            // An unknown path gives 404 and saves nothing.
            if (answer == null) return (404, "");
            if (!JToken.DeepEquals(before, data)) Save();
            return (200, answer);
        }

        // ---- direct calls and uploads; each returns the body, or null for an unknown path ----
        string Call(string name, int[] args, int teacher)
        {
            // A missing path segment reads as 0, and Get treats id 0 as no row.
            int Arg(int i) => i < args.Length ? args[i] : 0;
            switch (name)
            {
                case "other/settings":
                    // Each property of the stored "settings" object becomes one {setting_key,
                    // setting_value} entry.
                    return new JObject { ["status"] = 1, ["message"] = "", ["data"] = new JArray(((JObject)data["settings"]).Properties()
                        .Select(p => new JObject { ["setting_key"] = p.Name, ["setting_value"] = p.Value })) }.ToString(Formatting.None);
                case "other/playstorever":
                    return S(data["store_version"]) ?? "";
                case "student/getstudentbyid":
                    // Answers a clone with relative dates resolved, so the stored row keeps its
                    // "@+N" texts; an unknown student gives null, which Answer turns into 404.
                    return Get("students", Arg(0)) is JObject one ? Resolve(one.DeepClone()).ToString(Formatting.None) : null;
                case "student/update_student_detail":
                    {
                        var st = Get("students", I("stdid"));
                        if (st == null) return "-1";
                        // Maps the form's key to a column; an unknown key answers "0", an unknown
                        // student "-1", and success "1".
                        var field = F("key") switch
                        {
                            "student_mobile" => "StudentMobile", "student_mobile_private" => "StudentMobilePrivate", "student_glasses" => "StudentGlasses",
                            "student_antrag" => "StudentAntrag", "student_info" => "StudentInfo", "student_info2" => "StudentInfo2", _ => null
                        };
                        if (field == null) return "0";
                        // StudentGlasses is stored as a number, StudentAntrag as an ISO date (JSON
                        // null when the text does not parse), the other columns as raw text.
                        st[field] = field == "StudentGlasses" ? I("value") : field == "StudentAntrag" ? Iso(Date(F("value"))) : F("value");
                        return "1";
                    }
                case "student/update_student_teacher":
                    {
                        var st = Get("students", I("student_id"));
                        if (st == null) return "-1";
                        // Slot 1 is checked first, so when both slots hold the old teacher only
                        // slot 1 is replaced.
                        var slot = I(st["StudentTeacher1"]) == I("old_teacher_id") ? "StudentTeacher1" : I(st["StudentTeacher2"]) == I("old_teacher_id") ? "StudentTeacher2" : null;
                        if (slot == null) return "0";
                        st[slot] = I("new_teacher_id");
                        return "1";
                    }
                case "student/student_has_tc_account":
                case "student/update_student_email":
                    {
                        // The email is trimmed and lowercased. Both paths refuse with status false
                        // when the student is unknown or another student already has this email,
                        // compared ignoring case.
                        var email = F("email").Trim().ToLowerInvariant();
                        var st = Get("students", I("stdid"));
                        if (st == null || Rows("students").Any(o => o != st && string.Equals(S(o["StudentEmail"]), email, StringComparison.OrdinalIgnoreCase)))
                            return new JObject { ["status"] = false, ["message"] = "Diese E-Mail-Adresse ist bereits einem anderen Fahrschüler zugeordnet." }.ToString(Formatting.None);
                        // student_has_tc_account answers "1" when the student already has an email
                        // and "0" otherwise; update_student_email stores the email and answers an
                        // empty message.
                        var linked = string.IsNullOrEmpty(S(st["StudentEmail"])) ? "0" : "1";
                        if (name.EndsWith("update_student_email")) { st["StudentEmail"] = email; linked = ""; }
                        return new JObject { ["status"] = true, ["message"] = linked }.ToString(Formatting.None);
                    }

                case "studentservice/writelesson":
                    {
                        var st = Get("students", Arg(0));
                        if (st == null) return Status(-1, "Fahrschüler nicht gefunden.");
                        var type = Get("logtypes", I("lesontype"));
                        // Without a matching price no log is written and the answer is -5.
                        var cost = Cost(st, F("class"), type, I("minute"));
                        if (cost == null) return Status(-5);
                        // The log's text is the log type's name and its date joins the date and
                        // time fields.
                        var log = AddLog(Arg(0), F("teacher"), F("class"), Date(F("date") + " " + F("time")), S(type?["log_type_name"]), F("descript"), F("minute"), cost, "", I("lesontype"), null);
                        AddSignature(log);
                        return Status(1);
                    }
                case "studentservice/writedocument":
                    if (Get("students", Arg(0)) == null) return Status(-1, "Fahrschüler nicht gefunden.");
                    // A document is a log with 0 minutes whose type is the one with idiom "note";
                    // TypeOf gives 0 when no such type exists.
                    AddLog(Arg(0), F("teacher"), "", Date(F("date")), F("text"), "", "0", "", "", TypeOf("note"), null);
                    return Status(1);
                case "studentservice/writepayment":
                    if (Get("students", Arg(0)) == null) return Status(-1, "Fahrschüler nicht gefunden.");
                    // The minutes field carries "1" for a cash payment ("Bar") and "0" otherwise;
                    // the amount has its decimal comma turned into a dot and goes to LogPayment.
                    AddLog(Arg(0), F("teacher"), "", Date(F("date")), "Zahlung " + F("paymenttype"), "", F("paymenttype") == "Bar" ? "1" : "0", "",
                        F("money").Replace(",", "."), TypeOf("payment"), null);
                    return Status(1);
                case "studentservice/deletelog":
                    {
                        JObject row;
                        if (F("type") == "9")
                        {
                            // Only the lesson id is sent: its detail can be removed only when it is the lesson's one participant.
                            var details = Rows("lessondetails").Where(d => I(d["LessonId"]) == I("id")).ToList();
                            if (details.Count > 1) return Status(0, "Der Teilnehmer der Theoriestunde ist nicht eindeutig.");
                            row = details.FirstOrDefault();
                        }
                        else row = F("type") is "11" or "12" ? Get("testdetails", I("id")) : Get("logs", I("id"));
                        if (row == null) return Status(-5);
                        // A billed row (LogBill or test_bill equal to "1") is refused with -3.
                        if (S(row["LogBill"] ?? row["test_bill"]) == "1") return Status(-3);
                        // Only log rows change a counter here: test and lesson rows have no
                        // LogType, so CountMinutes finds no type and no category.
                        CountMinutes(row, -1);
                        row.Remove();
                        return Status(1);
                    }
                case "studentservice/writesingletest":
                    {
                        // "Alle" takes every class of the student, otherwise the class id is
                        // matched as text; a student without a matching class gives -1.
                        var classes = Rows("studentclasses").Where(c => I(c["StudentId"]) == Arg(0) && (F("class") == "Alle" || S(c["ClassId"]) == F("class"))).ToList();
                        if (classes.Count == 0) return Status(-1);
                        var when = Iso(Date(F("date") + " " + F("time")));
                        // One test row is written with one detail per chosen class, and its
                        // capacity is the number of those classes.
                        var test = Add("tests", "test_id", new JObject
                        {
                            ["test_datetime"] = when, ["test_text"] = I("testtype") == 1 ? "Theorieprüfung" : "Praktische Prüfung", ["test_type"] = I("testtype"),
                            ["test_point"] = "", ["teacher_id"] = F("teacherid"), ["test_number"] = "", ["test_isarchived"] = 0, ["test_isbooked"] = 1,
                            ["tuv_filiale_init"] = "", ["test_capacity"] = classes.Count.ToString()
                        });
                        foreach (var c in classes) AddTestDetail(test, Arg(0), F("teacherid"), c, 0);
                        return Status(1);
                    }

                case "calendar/unbookevent":
                    {
                        var c = Get("calendars", Arg(0));
                        if (c == null) return Status(-15);
                        c["IsBooked"] = 0;
                        return Status(1);
                    }
                case "calendar/deleteevent":
                    {
                        var c = Get("calendars", I("eventid"));
                        if (c == null) return Status(-5);
                        c.Remove();
                        // With deleteonlogs set to "1", the event's logs are removed too, each
                        // taking its minutes back first.
                        if (F("deleteonlogs") == "1") Rows("logs").Where(l => I(l["CalendarId"]) == I("eventid")).ToList().ForEach(l => { CountMinutes(l, -1); l.Remove(); });
                        return Status(1);
                    }
                case "calendar/createevent":
                case "calendar/updateexistingevent":
                    {
                        // Create takes the next free id; update needs an existing event named by
                        // the path, else -15.
                        var c = name.EndsWith("createevent") ? new JObject { ["CalendarId"] = NextId("calendars") } : Get("calendars", Arg(0));
                        if (c == null) return Status(-15);
                        // End is start plus the minutes field. When the date does not parse, both
                        // are null; every comparison with null is then false, so no clash is
                        // found.
                        DateTime? start = Date(F("date") + " " + F("time")), end = start?.AddMinutes(I("minute"));
                        // A clash is another event of the same teacher, skipping events without a
                        // teacher and the event being replaced, that starts before the new end and
                        // ends after the new start. Example: 10:00 to 11:00 stored and 10:30 for
                        // 45 minutes requested gives 10:00 < 11:15 and 11:00 > 10:30, so -3; an
                        // event ending at 10:30 does not clash.
                        if (Rows("calendars").Any(o => o != c && Id(o) != I("calendar_delete_id") && o["TeacherId"].Type != JTokenType.Null
                                && I(o["TeacherId"]) == I("teacher") && Date(S(o["StartDateTime"])) < end && Date(S(o["EndDateTime"])) > start))
                            return Status(-3, "Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.");
                        c["CalendarTitle"] = F("text"); c["CalendarDescript"] = F("descript");
                        c["StartDateTime"] = Iso(start); c["EndDateTime"] = Iso(end); c["IsAllDay"] = 0; c["TeacherId"] = I("teacher");
                        c["LogType"] = F("lesontype"); c["EventType"] = I("terminart"); c["IsBooked"] = I("mobilebooked"); c["FilialeId"] = F("filiale");
                        // StudentId is stored, as the form's text, only when the form's student id
                        // is positive, else null.
                        c["StudentId"] = I("studentid") > 0 ? F("studentid") : null; c["ClassId"] = F("class"); c["ClassTypes"] = F("course");
                        c["Chapter"] = F("chapter"); c["IsLog"] = false; c["Synced"] = true;
                        // On update, ??= keeps an existing note; a new event gets an empty one.
                        SetVehicles(c); c["Note"] ??= "";
                        // A new event has no parent yet and is added here; an updated one is
                        // already in the table.
                        if (c.Parent == null) T("calendars").Add(c);
                        // The event named by calendar_delete_id is removed once its replacement is
                        // stored.
                        Get("calendars", I("calendar_delete_id"))?.Remove();
                        return Status(1, null, Resolve(c.DeepClone()));
                    }
                case "calendar/bookevent":
                    {
                        var c = Get("calendars", Arg(0));
                        if (c == null) return Status(-15);
                        // An event that is already booked is refused with -9.
                        if (I(c["IsBooked"]) == 1) return Status(-9);
                        var st = Get("students", I(c["StudentId"]));
                        var type = Get("logtypes", I(c["LogType"]));
                        DateTime? start = Date(S(c["StartDateTime"])), end = Date(S(c["EndDateTime"]));
                        // Minutes come from the stored start and end; 0 when either does not
                        // parse.
                        var minutes = (int)((end - start)?.TotalMinutes ?? 0);
                        string cost = null;
                        // Only an event of type 2 with a known student is priced and logged;
                        // without a price the answer is -5 and the event stays unbooked. Other
                        // events are booked without a log.
                        if (I(c["EventType"]) == 2 && st != null && (cost = Cost(st, S(c["ClassId"]), type, minutes)) == null) return Status(-5);
                        c["IsBooked"] = 1;
                        if (F("notiz") != "") c["CalendarDescript"] = F("notiz");
                        SetVehicles(c);
                        if (cost != null)
                            AddSignature(AddLog(Id(st), S(c["TeacherId"]), S(c["ClassId"]), start, S(type?["log_type_name"]), F("notiz"), minutes.ToString(), cost, "", I(c["LogType"]), Id(c)));
                        return Status(1);
                    }
                case "log/updatesignature":
                    {
                        var log = Get("logs", Arg(0));
                        if (log == null) return Status(-5);
                        AddSignature(log);
                        return Status(1);
                    }

                case "testpt/insertstudentsfortp":
                    {
                        var test = Get("tests", Arg(1));
                        if (test == null) return Status(0, "Die Prüfung wurde nicht gefunden.");
                        // The students field is a JSON array of objects with id, cls and status; a
                        // student without a matching class row gets a detail with student_class_id
                        // 0.
                        foreach (var s in JArray.Parse(F("students")).OfType<JObject>())
                        {
                            var sc = Rows("studentclasses").FirstOrDefault(c => I(c["StudentId"]) == I(s["id"]) && S(c["ClassId"]) == S(s["cls"]));
                            AddTestDetail(test, I(s["id"]), F("currentmobileteacherid"), sc, I(s["status"]));
                        }
                        return Status(1);
                    }
                case "testpt/updatestatus":
                    foreach (var s in JArray.Parse(F("std")).OfType<JObject>())
                        if (Get("testdetails", I(s["id"])) is JObject td) td["test_status"] = I(s["state"]);
                    return Status(1);

                case "student/uploadsignature":
                case "student/uploaderfasungsignature":
                    {
                        // uploadsignature signs a student class row, uploaderfasungsignature the
                        // lesson detail of that lesson and student class.
                        var row = name.EndsWith("uploadsignature") ? Get("studentclasses", I("stdclassid")) : Detail(I("lessonid"), I("stdclassid"));
                        if (row == null) return Status(0, "Der Datensatz für die Unterschrift wurde nicht gefunden.");
                        // An empty signature clears the image; a date that does not parse is
                        // replaced by the current time.
                        row["SignatureImage"] = F("signature") != "" ? F("signature") : null;
                        row["SignatureDate"] = Iso(Date(F("datetime")) ?? DateTime.Now);
                        return Status(1);
                    }
                case "lesson/inserterfasungstudent":
                    if (Get("lessons", I("lessonid")) == null) return Status(0, "Die Theoriestunde wurde nicht gefunden.");
                    // A detail is added only when the student class is not yet registered, so
                    // repeated calls add no duplicates.
                    if (Detail(I("lessonid"), I("stdclassid")) == null) AddDetail(I("lessonid"), I("stdclassid"), F("datetime"), F("signature"));
                    return Status(1);
                case "lesson/deleteerfasungstudent":
                    Detail(I("lessonid"), I("stdclassid"))?.Remove();
                    return Status(1);
                case "lesson/write_record_lesson":
                    {
                        // A positive student_lesson_id updates that lesson (unknown gives status
                        // 0); otherwise a new lesson with the next id is built.
                        var l = I("student_lesson_id") > 0 ? Get("lessons", I("student_lesson_id")) : new JObject { ["LessonId"] = NextId("lessons") };
                        if (l == null) return Status(0, "Die Theoriestunde wurde nicht gefunden.");
                        l["LessonFilialeId"] = I("filiale") > 0 ? I("filiale") : null;
                        // Branch, teacher and group texts are looked up by id and fall back to ""
                        // when nothing matches.
                        l["LessonFilialeIni"] = S(Get("filiales", I("filiale"))?["FilialeName"]) ?? "";
                        l["Synced"] = true; l["LessonTeacherId"] = I("teacher");
                        l["LessonTeacherIni"] = S(Get("teachers", I("teacher"))?["teacher_init"]) ?? "";
                        l["LessonDateTime"] = Iso(Date(F("date") + " " + F("time"))); l["LessonMin"] = F("minute");
                        l["LessonChapter"] = F("chapter"); l["LessonNote"] = F("note");
                        l["ClassGroup"] = S(Get("theoryclasses", I("course"))?["ClassGroup"]) ?? ""; l["LessonFWModule"] = 1;
                        // ??= keeps existing knowledge areas on update.
                        l["LessonModule"] = F("module-belongs"); l["LessonIsBooked"] = 1; l["LessonKnowledgeAreas"] ??= "";
                        // Only a new lesson registers participants: three comma lists are read
                        // side by side by position, a missing date or signature becomes "", and
                        // ids that are not positive numbers are skipped. Example: ids "5,x,7" with
                        // signatures "a" register 5 signed "a" and 7 unsigned.
                        if (l.Parent == null)
                        {
                            T("lessons").Add(l);
                            string[] ids = F("students_registers_lesson_array").Split(','), dates = F("datetime_array").Split(','), signs = F("signature_array").Split(',');
                            for (int i = 0; i < ids.Length; i++)
                                if (int.TryParse(ids[i], out var sc) && sc > 0)
                                    AddDetail(Id(l), sc, i < dates.Length ? dates[i] : "", i < signs.Length ? signs[i] : "");
                        }
                        return Status(1);
                    }
                case "lesson/delete_record_lesson":
                    {
                        var l = Get("lessons", I("student_lesson_id"));
                        if (l == null) return Status(-5);
                        // The lesson's details are removed with it.
                        Rows("lessondetails").Where(d => I(d["LessonId"]) == Id(l)).ToList().ForEach(d => d.Remove());
                        l.Remove();
                        return Status(1);
                    }

                case "driveratings/savenewrating":
                    {
                        string[] Col(string k) => F(k).Split(',');
                        string[] sc = Col("student_class_id"), val = Col("drive_rating_value_id"), cat = Col("drive_rating_category_id"),
                            typ = Col("drive_rating_type_id"), dt = Col("drive_rating_datetime");
                        // The five comma lists are read by position: each positive student class
                        // id gives one rating, a missing value id, category or type becomes 0, and
                        // a missing or unreadable date becomes now.
                        for (int i = 0; i < sc.Length; i++)
                            if (int.TryParse(sc[i], out var scId) && scId > 0)
                                Add("ratings", "drive_rating_id", new JObject
                                {
                                    ["student_class_id"] = scId, ["drive_rating_datetime"] = Iso(Date(i < dt.Length ? dt[i] : "") ?? DateTime.Now),
                                    ["drive_rating_value_id"] = Int(val.ElementAtOrDefault(i)), ["drive_rating_category_id"] = Int(cat.ElementAtOrDefault(i)),
                                    ["drive_rating_type_id"] = Int(typ.ElementAtOrDefault(i))
                                });
                        return Status(1);
                    }
                case "driveratings/deleterating":
                    // Takes a comma list of rating ids; unknown ids are skipped.
                    foreach (var id in F("drive_rating_id").Split(','))
                        Get("ratings", Int(id))?.Remove();
                    return Status(1);
            }
            // Answer turns null into 404.
            return null;
        }

        // ---- login ----
        IEnumerable<JObject> Accounts => ((JArray)data["accounts"]).OfType<JObject>();

        string Login()
        {
            // The username is trimmed and compared ignoring case; the password must match exactly.
            var account = Accounts.FirstOrDefault(a => string.Equals(S(a["username"]), F("username").Trim(), StringComparison.OrdinalIgnoreCase)
                                                       && S(a["password"]) == F("password"));
            if (account == null) return Status(0, "Benutzername oder Passwort ist falsch.");
            var company = (JObject)data["company"];
            // The reply hands out the account's two keys, which Answer later expects back in the
            // apikeyfl and apikeytc fields.
            return new JObject
            {
                ["status"] = 1,
                ["data"] = new JObject
                {
                    ["apikey"] = new JObject { ["dsms"] = account["apikey_fl"], ["learnapp"] = account["apikey_tc"] },
                    ["connection"] = new JObject { ["dsms_to_beta"] = company["dsms_to_beta"] ?? 0 },
                    ["company"] = new JObject { ["location"] = company["location"], ["firma_idiom"] = company["firma_idiom"], ["modules"] = company["modules"] },
                    ["user"] = new JObject
                    {
                        ["id"] = account["teacher_id"], ["settings"] = new JObject { ["minutes"] = account["minutes"] },
                        ["permissions"] = account["permissions"], ["image"] = account["image"]
                    }
                }
            }.ToString(Formatting.None);
        }

        // ---- downloads ----
        JToken Fill(JToken shape, int teacher)
        {
            // A "$name" string becomes an array of clones of the visible rows with relative dates
            // resolved, so the stored rows keep theirs. Example: "{status:1,data:'$teachers'}"
            // gets the teacher rows under data.
            if (shape is JValue v && v.Value is string s && s.StartsWith('$')) return Resolve(new JArray(Visible(s[1..], teacher).Select(r => r.DeepClone())));
            // Only property values are filled, so a "$name" placed directly as an array element
            // stays unchanged; ToList is needed because values are replaced while walking.
            if (shape is JContainer c) foreach (var child in c.Children().ToList()) if (child is JProperty p) p.Value = Fill(p.Value, teacher);
            return shape;
        }

        /// <summary>Rows of a table; for student tables only those of the teacher's own students.</summary>
        IEnumerable<JObject> Visible(string table, int teacher)
        {
            if (!StudentTables.Contains(table)) return Rows(table);
            // The teacher's students are those naming him in either teacher slot, and their
            // classes are the student class rows of those students.
            var students = Rows("students").Where(s => I(s["StudentTeacher1"]) == teacher || I(s["StudentTeacher2"]) == teacher).Select(Id).ToHashSet();
            var classes = Rows("studentclasses").Where(c => students.Contains(I(c["StudentId"]))).Select(Id).ToHashSet();
            // A row is kept when it is one of those students, or its student id is one of theirs,
            // or, lacking a student id, its student class id is one of theirs; a row with neither
            // field is kept.
            return Rows(table).Where(r => table == "students" ? students.Contains(Id(r))
                : (r["StudentId"] ?? r["student_id"]) is JToken sid ? students.Contains(I(sid))
                : (r["StudentClassId"] ?? r["student_class_id"]) is not JToken sc || classes.Contains(I(sc)));
        }

        /// <summary>Replaces relative dates "@+N HH:mm" (N days from today) by ISO dates.</summary>
        static JToken Resolve(JToken t)
        {
            // ToList snapshots the values before any is replaced. Example: "@+1 08:30" becomes
            // tomorrow at 08:30 in IsoFormat.
            foreach (var v in (t is JContainer c ? c.DescendantsAndSelf() : new[] { t }).OfType<JValue>().ToList())
                if (v.Value is string s && s.StartsWith('@') && Date(s) is DateTime d) v.Value = d.ToString(IsoFormat, CultureInfo.InvariantCulture);
            return t;
        }

        // ---- rows ----
        JArray T(string table) => (JArray)(((JObject)data["tables"])[table] ??= new JArray());
        /// <summary>
        /// A snapshot list, so callers can remove rows while looping over it.
        /// </summary>
        IEnumerable<JObject> Rows(string table) => T(table).OfType<JObject>().ToList();
        /// <summary>
        /// A row's id is its first property, which is why Add puts the id field first.
        /// </summary>
        static int Id(JObject row) => I(row.Properties().First().Value);
        JObject Get(string table, int id) => id == 0 ? null : Rows(table).FirstOrDefault(r => Id(r) == id);
        /// <summary>
        /// Largest id plus one, 1 for an empty table; the id of a removed last row is handed out
        /// again.
        /// </summary>
        int NextId(string table) => Rows(table).Select(Id).DefaultIfEmpty(0).Max() + 1;
        JObject Detail(int lesson, int studentClass) => Rows("lessondetails").FirstOrDefault(d => I(d["LessonId"]) == lesson && I(d["StudentClassId"]) == studentClass);
        /// <summary>
        /// Id of the first log type with this idiom, or 0 when none has it.
        /// </summary>
        int TypeOf(string idiom) => Rows("logtypes").Where(t => S(t["log_type_idiom"]) == idiom).Select(Id).FirstOrDefault();

        JObject Add(string table, string idName, JObject fields)
        {
            // The id is set before the fields are merged so that it is the row's first property.
            var row = new JObject { [idName] = NextId(table) };
            row.Merge(fields);
            T(table).Add(row);
            return row;
        }

        /// <summary>Price of a driving log from the student's price list, or null when the list has none for the class and type.</summary>
        string Cost(JObject student, string classId, JObject type, int minutes)
        {
            // The price row must carry the student's price list id, the class, and the log type's
            // price idiom.
            var price = Rows("prices").FirstOrDefault(p => I(p["PriceId"]) == I(student["StudentPriceListId"]) && S(p["ClassId"]) == classId
                                                          && S(p["PriceIdiom"]) == S(type?["fl_price_type_idiom"]));
            return price == null ? null
                : (decimal.Parse(S(price["PriceP1"]).Replace(',', '.'), CultureInfo.InvariantCulture) * minutes / 45).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each new log takes its vehicles from the form and adds its minutes to the student's
        /// class counter.
        /// </summary>
        JObject AddLog(int student, string teacher, string classId, DateTime? when, string text, string descript, string minutes, string cost, string payment, int type, int? calendar)
        {
            var log = Add("logs", "LogId", new JObject
            {
                ["StudentId"] = student, ["TeacherId"] = teacher, ["ClassId"] = classId, ["DateTime"] = Iso(when), ["LogText"] = text ?? "",
                ["LogDescript"] = descript, ["LogMin"] = minutes, ["LogCost"] = cost, ["LogPayment"] = payment, ["LogBill"] = "0", ["LogType"] = type,
                ["Synced"] = true, ["CalendarId"] = calendar, ["IsBPLog"] = "0", ["BPLogCost"] = "0"
            });
            SetVehicles(log);
            CountMinutes(log, 1);
            return log;
        }

        /// <summary>
        /// Adds (sign 1) or takes back (-1) a log's minutes on the counter of the student's class that its log type's
        /// minute category names, as the app does locally (DbSchclass.UpdateMinutes); taken back only for driving types.
        /// </summary>
        void CountMinutes(JObject log, int sign)
        {
            var type = Get("logtypes", I(log["LogType"]));
            var category = S(type?["log_minute_cateogry_idiom"])?.Replace("_", ""); // "min_night" names MinNight
            // The counter is a Min-prefixed property of the student class row for the log's
            // student and class, compared as numbers.
            var counter = Rows("studentclasses").FirstOrDefault(c => I(c["StudentId"]) == I(log["StudentId"]) && I(c["ClassId"]) == I(log["ClassId"]))?
                .Properties().FirstOrDefault(p => p.Name.StartsWith("Min") && string.Equals(p.Name, category, StringComparison.OrdinalIgnoreCase));
            // Adding always applies; taking back applies only when the log type has
            // log_type_is_driving equal to 1. Example: deleting a 45-minute driving log lowers the
            // counter by 45.
            if (counter != null && (sign > 0 || I(type["log_type_is_driving"]) == 1))
                counter.Value = I(counter.Value) + sign * I(log["LogMin"]);
        }

        void SetVehicles(JObject row)
        {
            // Each vehicle field takes its form value when positive, else null, so an update that
            // sends no vehicle clears the stored ones.
            foreach (var (field, key) in new[] { ("VehicleId", "vehicle_id"), ("VehicleKM", "vehicle_km"), ("AccompanyingVehicleId", "vehicle_accmp_id"), ("AccompanyingVehicleKM", "vehicle_accmp_km") })
                row[field] = I(key) > 0 ? I(key) : null;
        }

        /// <summary>A signature for a log is kept in the "signatures" table (the Log row has no field for it).</summary>
        void AddSignature(JObject log)
        {
            // Nothing is stored without a signature; date and time are kept as the raw form texts.
            if (F("signature") != "")
                Add("signatures", "SignatureId", new JObject { ["LogId"] = Id(log), ["Date"] = F("date"), ["Time"] = F("time"), ["Signature"] = F("signature") });
        }

        /// <summary>
        /// A detail without a student class row gets student_class_id 0; date and type are copied
        /// from the test.
        /// </summary>
        void AddTestDetail(JObject test, int student, string teacher, JObject studentClass, int status) =>
            Add("testdetails", "test_detail_id", new JObject
            {
                ["test_id"] = Id(test), ["student_id"] = student, ["teacher_id"] = teacher, ["student_class_id"] = studentClass == null ? 0 : Id(studentClass),
                ["test_cost"] = "0", ["test_bill"] = "0", ["test_status"] = status, ["test_datetime"] = test["test_datetime"], ["test_type"] = test["test_type"],
                ["is_bp_log"] = "0", ["bp_log_cost"] = "0"
            });

        /// <summary>
        /// An empty signature is stored as null, and a date that does not parse as JSON null.
        /// </summary>
        void AddDetail(int lesson, int studentClass, string date, string signature) =>
            Add("lessondetails", "Id", new JObject
            {
                ["LessonId"] = lesson, ["StudentClassId"] = studentClass, ["Synced"] = true, ["SignatureImage"] = signature != "" ? signature : null,
                ["SignatureDate"] = Iso(Date(date)), ["IsBPLesson"] = 0, ["BPLessonCost"] = "0", ["LessonCost"] = "0"
            });

        // ---- values ----
        string F(string key) => form.TryGetValue(key, out var v) ? v : "";
        /// <summary>
        /// A missing or non-numeric form field reads as 0.
        /// </summary>
        int I(string key) => Int(F(key));
        static int I(JToken t) => Int(S(t));
        static int Int(string s) => int.TryParse(s, out var i) ? i : 0;
        /// <summary>
        /// Null for a missing token or JSON null, otherwise the token's text.
        /// </summary>
        static string S(JToken t) => t == null || t.Type == JTokenType.Null ? null : t.ToString();
        const string IsoFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// No date gives JSON null.
        /// </summary>
        static JToken Iso(DateTime? d) => d.HasValue ? d.Value.ToString(IsoFormat, CultureInfo.InvariantCulture) : JValue.CreateNull();

        /// <summary>
        /// Tried with the invariant culture in this order; a text matching none gives null.
        /// </summary>
        static readonly string[] Formats = { "dd.MM.yyyy HH:mm", "dd.MM.yyyy H:mm", "dd.MM.yyyy", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" };

        /// <summary>Reads the client's date forms and the data file's relative "@+N [HH:mm]" dates.</summary>
        static DateTime? Date(string s)
        {
            s = s?.Trim();
            if (string.IsNullOrEmpty(s)) return null;
            // Examples: "@-2" is midnight two days ago and "@+3 14:05" is 14:05 three days from
            // today, in local time; the hour takes one or two digits, the minutes exactly two.
            var rel = Regex.Match(s, @"^@([+-]?\d+)(?: (\d{1,2}):(\d{2}))?$");
            if (rel.Success)
                return DateTime.Today.AddDays(int.Parse(rel.Groups[1].Value)).AddHours(Int(rel.Groups[2].Value)).AddMinutes(Int(rel.Groups[3].Value));
            return DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
        }

        static string Status(int status, string message = null, JToken data = null)
        {
            var o = new JObject { ["status"] = status };
            // The message goes under "Message" with a capital M, the data under "data". Example:
            // Status(-5) gives {"status":-5}.
            if (message != null) o["Message"] = message;
            if (data != null) o["data"] = data;
            return o.ToString(Formatting.None);
        }
    }
}
