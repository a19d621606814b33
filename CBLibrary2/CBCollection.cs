/*
 * Keeps a whole comic collection in flat lists joined by integer ids. Copies point to issues,
 * issues point to titles and to creator and villain names, and titles point to publishers,
 * characters and genres. Adds and edits take names instead of ids, turn them into ids through the
 * finders, and add any missing publisher or name as they go; each successful one sets the changed
 * flag. Finders give -1 or an empty record when nothing matches, so the chained lookups behind the
 * totals, browser rows and report rows yield empty strings and do not fail. Methods that return
 * lists build new ones, and wants and subscriptions are kept as QueryType rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace CBLibrary2
{
    /// <summary>
    /// A whole comic collection: publishers, titles, issues, owned copies, the name lists, wants,
    /// subscriptions and the report settings. All of it, the file name and the changed flag
    /// included, is saved by protobuf-net.
    /// </summary>
    [ProtoContract]
    public class CBCollection
    {
        /// <summary>
        /// Saved with the collection, so a loaded collection keeps the name it was saved under
        /// until setfilename changes it.
        /// </summary>
        [ProtoMember(1)] private string filename = string.Empty;
        /// <summary>
        /// Successful adds, edits and removals here set it, and only setchanged clears it, so the
        /// caller resets it after saving.
        /// </summary>
        [ProtoMember(2)] private bool changed;
        [ProtoMember(3)] private bool reportset;
        [ProtoMember(4)] private List<ReportCellStyle> reptfields = new List<ReportCellStyle>();
        [ProtoMember(5)] private List<PublisherType> publishers = new List<PublisherType>();
        [ProtoMember(6)] private List<TitlesType> titles = new List<TitlesType>();
        [ProtoMember(7)] private List<IssuesType> issues = new List<IssuesType>();
        [ProtoMember(8)] private List<ComicsType> comics = new List<ComicsType>();
        [ProtoMember(9)] private List<NameType> creators = new List<NameType>();
        [ProtoMember(10)] private List<NameType> genres = new List<NameType>();
        [ProtoMember(11)] private List<NameType> characters = new List<NameType>();
        [ProtoMember(12)] private List<NameType> villains = new List<NameType>();
        [ProtoMember(13)] private List<QueryType> wants = new List<QueryType>();
        [ProtoMember(14)] private List<QueryType> subscriptions = new List<QueryType>();

        /// <summary>
        /// Grades run from best to worst. The list is static and has no ProtoMember, so every
        /// collection shares it and it is never saved; getconditions hands out a copy so callers
        /// cannot alter it.
        /// </summary>
        private static readonly List<string> conditions = new List<string> { "Mint", "Near Mint", "Very Fine", "Fine", "Very Good", "Good", "Fair", "Poor", "Coverless" };

        #region Settings
        public string getfilename() { return filename; }
        public void setfilename(string _filename) { filename = _filename; }
        public bool getchanged() { return changed; }
        public void setchanged(bool _changed) { changed = _changed; }
        public bool getreportset() { return reportset; }
        public void setreportset(bool _reportset) { reportset = _reportset; }
        /// <summary>
        /// Both the getter and the setter copy the list, so a caller changing its own list
        /// afterwards does not change the stored report fields.
        /// </summary>
        public List<ReportCellStyle> getreptfields() { return new List<ReportCellStyle>(reptfields); }
        public void setreptfields(List<ReportCellStyle> fields) { reptfields = new List<ReportCellStyle>(fields); }
        #endregion

        #region Names for the combo boxes
        /// <summary>
        /// Each list holds one entry per stored record, in stored order, so a title held in two
        /// volumes appears twice.
        /// </summary>
        public List<string> gettitles() { return titles.Select(t => t.title).ToList(); }
        public List<string> getpublishers() { return publishers.Select(p => p.publisher).ToList(); }
        public List<string> getcharacters() { return characters.Select(n => n.name).ToList(); }
        public List<string> getgenres() { return genres.Select(n => n.name).ToList(); }
        public List<string> getcreators() { return creators.Select(n => n.name).ToList(); }
        public List<string> getVillains() { return villains.Select(n => n.name).ToList(); }
        public List<string> getconditions() { return new List<string>(conditions); }

        public List<string> getvolumes(string title)
        {
            // Example: titles Hulk volume 1 and Hulk volume 2 give ["1", "2"], and an unknown
            // title gives an empty list.
            return titles.Where(t => t.title == title).Select(t => t.volume.ToString()).ToList();
        }

        public List<string> getissues(string title, string volume)
        {
            int vol;
            // The volume arrives as text, in the form getvolumes returns it. Text that is not a
            // whole number skips the title lookup and uses -1 as the title id to match.
            int titleid = int.TryParse(volume, out vol) ? findtitleid(title, vol) : -1;
            return issues.Where(i => i.titleid == titleid).Select(i => i.issue.ToString()).ToList();
        }
        #endregion

        #region Finders
        /// <summary>
        /// The finders return -1 when nothing matches. Names compare exactly, case included, and
        /// the first match in stored order wins.
        /// </summary>
        public int findpubid(string name)
        {
            PublisherType p = publishers.FirstOrDefault(x => x.publisher == name);
            return p == null ? -1 : p.id;
        }

        public int findtitleid(string title, int volume)
        {
            TitlesType t = titles.FirstOrDefault(x => x.title == title && x.volume == volume);
            return t == null ? -1 : t.id;
        }

        public int findissueid(string title, int volume, int issue)
        {
            int titleid = findtitleid(title, volume);
            // The titleid check stops a missing title from matching issues whose own titleid is
            // still the default -1.
            IssuesType i = issues.FirstOrDefault(x => titleid != -1 && x.titleid == titleid && x.issue == issue);
            return i == null ? -1 : i.id;
        }

        public int findcomicid(string title, int volume, int issue)
        {
            int issueid = findissueid(title, volume, issue);
            // Returns the first copy of the issue in stored order, whatever its condition, and
            // uses the same -1 guard as findissueid.
            ComicsType c = comics.FirstOrDefault(x => issueid != -1 && x.issueid == issueid);
            return c == null ? -1 : c.id;
        }

        public int findcomicid(string title, int volume, int issue, string condition)
        {
            int issueid = findissueid(title, volume, issue);
            // Condition compares exactly. If two copies share the issue and the condition, only
            // the first is found.
            ComicsType c = comics.FirstOrDefault(x => issueid != -1 && x.issueid == issueid && x.condition == condition);
            return c == null ? -1 : c.id;
        }

        /// <summary>
        /// These never return null. A missing id gives a fresh empty record with id -1 and empty
        /// strings, so chained reads such as rowfor need no null checks. The empty record is not
        /// added to any list.
        /// </summary>
        public PublisherType findpublisher(int id) { return publishers.FirstOrDefault(x => x.id == id) ?? new PublisherType(); }
        public TitlesType findtitle(int id) { return titles.FirstOrDefault(x => x.id == id) ?? new TitlesType(); }
        public IssuesType findissue(int id) { return issues.FirstOrDefault(x => x.id == id) ?? new IssuesType(); }
        public ComicsType findcomic(int id) { return comics.FirstOrDefault(x => x.id == id) ?? new ComicsType(); }
        public NameType findcreator(int id) { return findname(creators, id); }
        public NameType findgenre(int id) { return findname(genres, id); }
        public NameType findcharacter(int id) { return findname(characters, id); }
        public NameType findVillain(int id) { return findname(villains, id); }

        private static NameType findname(List<NameType> list, int id)
        {
            return list.FirstOrDefault(x => x.id == id) ?? new NameType();
        }

        /// <summary>
        /// The issue with the highest number held for the title and volume, or an empty issue
        /// (number 0) when none is held.
        /// </summary>
        public IssuesType getlastissue(string title, int volume)
        {
            int titleid = findtitleid(title, volume);
            // Example: issues 1, 3 and 2 of the title give issue 3. Equal numbers keep stored
            // order, so the first one stored wins.
            return issues.Where(i => titleid != -1 && i.titleid == titleid).OrderByDescending(i => i.issue).FirstOrDefault() ?? new IssuesType();
        }
        #endregion

        #region Adds and edits
        private static int nextid<T>(List<T> list, Func<T, int> id)
        {
            // One more than the largest id, so ids freed from the middle are not reused. Example:
            // ids 0, 1 and 4 give 5, and an empty list gives 0.
            return list.Count == 0 ? 0 : list.Max(id) + 1;
        }

        /// <summary>
        /// The id of the name in the list, adding it when it is not held. An empty name means
        /// none (-1).
        /// </summary>
        private static int resolvename(List<NameType> list, string name)
        {
            // Checked before the lookup, so a blank entry is never added to the list.
            if (name == string.Empty)
            {
                return -1;
            }
            NameType n = list.FirstOrDefault(x => x.name == name);
            if (n == null)
            {
                // Example: names with ids 0 and 2 give the new name the id 3.
                n = new NameType { id = nextid(list, x => x.id), name = name };
                list.Add(n);
            }
            return n.id;
        }

        private int resolvepublisher(string name)
        {
            // Unlike resolvename, an empty publisher name is looked up and, if absent, added like
            // any other name. The second findpubid reads the id that addpublisher has just
            // assigned.
            if (findpubid(name) == -1)
            {
                addpublisher(name, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            return findpubid(name);
        }

        public bool addpublisher(string publisher, string website, string email, string firsttitle, string lasttitle, string yearbegan, string yearended)
        {
            // The id is taken before the add, so nextid sees only the existing publishers. The
            // name is not checked, so adding a name twice stores two publishers, and findpubid
            // then returns the first.
            PublisherType p = new PublisherType { id = nextid(publishers, x => x.id) };
            p.set(publisher, website, email, firsttitle, lasttitle, yearbegan, yearended);
            publishers.Add(p);
            changed = true;
            return true;
        }

        public bool editpublisher(int id, string publisher, string website, string email, string firsttitle, string lasttitle, string yearbegan, string yearended)
        {
            PublisherType p = publishers.FirstOrDefault(x => x.id == id);
            if (p == null)
            {
                return false;
            }
            p.set(publisher, website, email, firsttitle, lasttitle, yearbegan, yearended);
            changed = true;
            return true;
        }

        public bool addtitle(string title, int volume, string publisher, string yearbegan, string yearended, int firstissue, int lastissue, string character, string genre)
        {
            TitlesType t = new TitlesType { id = nextid(titles, x => x.id) };
            // The title is added before settitle runs. Because settitle always returns true,
            // addtitle does too.
            titles.Add(t);
            return settitle(t, title, volume, publisher, yearbegan, yearended, firstissue, lastissue, character, genre);
        }

        public bool edittitle(int id, string title, int volume, string publisher, string yearbegan, string yearended, int firstissue, int lastissue, string character, string genre)
        {
            TitlesType t = titles.FirstOrDefault(x => x.id == id);
            // Gives false only when no title has the id. The new title and volume are not compared
            // with other titles.
            return t != null && settitle(t, title, volume, publisher, yearbegan, yearended, firstissue, lastissue, character, genre);
        }

        /// <summary>
        /// Shared by addtitle and edittitle. A name not yet held is added to its list, so editing a
        /// title can grow the publisher, character and genre lists.
        /// </summary>
        private bool settitle(TitlesType t, string title, int volume, string publisher, string yearbegan, string yearended, int firstissue, int lastissue, string character, string genre)
        {
            t.title = title;
            t.volume = volume;
            t.publisherid = resolvepublisher(publisher);
            t.yearbegan = yearbegan;
            t.yearended = yearended;
            t.firstissue = firstissue;
            t.lastissue = lastissue;
            t.characterid = resolvename(characters, character);
            t.genreid = resolvename(genres, genre);
            changed = true;
            return true;
        }

        /// <summary>
        /// Adds an issue to a title and volume that is held; false when it is not. Note the grade
        /// order of the last prices: poor before fair.
        /// </summary>
        public bool addissues(string title, int volume, int issue, string storytitle, string coverdate, string coverprice, string scan, string writer, string artist, string colourist, string editor, string letterer, string storydescription, string villain,
            double mint, double nearmint, double veryfine, double fine, double verygood, double good, double poor, double fair, double coverless)
        {
            // Checked first, so no issue is added when the title and volume are not held;
            // otherwise setissue would store -1 as the titleid.
            if (findtitleid(title, volume) == -1)
            {
                return false;
            }
            IssuesType i = new IssuesType { id = nextid(issues, x => x.id) };
            issues.Add(i);
            return setissue(i, title, volume, issue, storytitle, coverdate, coverprice, scan, writer, artist, colourist, editor, letterer, storydescription, villain, mint, nearmint, veryfine, fine, verygood, good, poor, fair, coverless);
        }

        public bool editissues(int id, string title, int volume, int issue, string storytitle, string coverdate, string coverprice, string scan, string writer, string artist, string colourist, string editor, string letterer, string storydescription, string villain,
            double mint, double nearmint, double veryfine, double fine, double verygood, double good, double poor, double fair, double coverless)
        {
            IssuesType i = issues.FirstOrDefault(x => x.id == id);
            // The title is checked too, so an edit can move the issue to another held title and
            // volume but not to one that is missing.
            if (i == null || findtitleid(title, volume) == -1)
            {
                return false;
            }
            return setissue(i, title, volume, issue, storytitle, coverdate, coverprice, scan, writer, artist, colourist, editor, letterer, storydescription, villain, mint, nearmint, veryfine, fine, verygood, good, poor, fair, coverless);
        }

        private bool setissue(IssuesType i, string title, int volume, int issue, string storytitle, string coverdate, string coverprice, string scan, string writer, string artist, string colourist, string editor, string letterer, string storydescription, string villain,
            double mint, double nearmint, double veryfine, double fine, double verygood, double good, double poor, double fair, double coverless)
        {
            // Looked up again from the names, so the issue follows whatever title and volume the
            // caller passed. Both callers have already made sure that title exists.
            i.titleid = findtitleid(title, volume);
            i.issue = issue;
            i.storytitle = storytitle;
            i.coverdate = coverdate;
            i.coverprice = coverprice;
            i.scan = scan;
            // All five creator roles resolve in the one creators list, so one person keeps one id
            // whether listed as writer, artist or any other role.
            i.writerid = resolvename(creators, writer);
            i.artistid = resolvename(creators, artist);
            i.coloristid = resolvename(creators, colourist);
            i.editorid = resolvename(creators, editor);
            i.lettererid = resolvename(creators, letterer);
            i.storydescription = storydescription;
            i.Villainid = resolvename(villains, villain);
            i.mint = mint;
            i.nearmint = nearmint;
            i.veryfine = veryfine;
            i.fine = fine;
            i.verygood = verygood;
            i.good = good;
            i.fair = fair;
            i.poor = poor;
            i.coverless = coverless;
            changed = true;
            return true;
        }

        /// <summary>
        /// Adds an owned copy of an issue that is held; false when it is not.
        /// </summary>
        public bool addcomic(string title, int volume, int issue, double paid, double value, DateTime purchasedate, string condition, string whiteness, string description, int quantity, string location)
        {
            // The copy is tied to the issue's id, so later edits to the issue's title or number
            // show through it.
            int issueid = findissueid(title, volume, issue);
            if (issueid == -1)
            {
                return false;
            }
            ComicsType c = new ComicsType { id = nextid(comics, x => x.id) };
            c.set(issueid, paid, value, purchasedate, condition, whiteness, description, quantity, location);
            comics.Add(c);
            changed = true;
            return true;
        }

        public bool editcomic(int id, string title, int volume, int issue, double paid, double value, DateTime purchasedate, string condition, string whiteness, string description, int quantity, string location)
        {
            ComicsType c = comics.FirstOrDefault(x => x.id == id);
            // Both lookups run before the check. A missing copy or a missing issue leaves
            // everything unchanged.
            int issueid = findissueid(title, volume, issue);
            if (c == null || issueid == -1)
            {
                return false;
            }
            c.set(issueid, paid, value, purchasedate, condition, whiteness, description, quantity, location);
            changed = true;
            return true;
        }
        #endregion

        #region Upkeep
        public bool RemoveComic(int id)
        {
            // RemoveAll returns how many copies it removed, and the flag is set only when at least
            // one went.
            if (comics.RemoveAll(x => x.id == id) == 0)
            {
                return false;
            }
            changed = true;
            return true;
        }

        public void RemoveImages()
        {
            // Clears the stored cover scan of every issue. The flag is set even when there are no
            // issues.
            foreach (IssuesType i in issues)
            {
                i.scan = string.Empty;
            }
            changed = true;
        }

        /// <summary>
        /// Renumbers the copies 0..n-1 in stored order. True only when an id changed; the changed
        /// flag is left to the caller.
        /// </summary>
        public bool reindexcomics()
        {
            bool renumbered = false;
            for (int i = 0; i < comics.Count; i++)
            {
                // Example: ids 0, 2 and 5 become 0, 1 and 2, and the result is true; ids already
                // 0, 1 and 2 give false. Nothing in this class refers to a copy's id, so issues
                // and titles are untouched.
                renumbered |= comics[i].id != i;
                comics[i].id = i;
            }
            return renumbered;
        }

        /// <summary>
        /// Moves every issue of the first title and volume into the second, then drops the first.
        /// An issue number the second already holds takes the first's copies.
        /// </summary>
        public bool MergeTitles(string fromtitle, int fromvolume, string intotitle, int intovolume)
        {
            int fromid = findtitleid(fromtitle, fromvolume);
            int intoid = findtitleid(intotitle, intovolume);
            // Equal ids would merge a title into itself, so that is refused along with missing
            // titles.
            if (fromid == -1 || intoid == -1 || fromid == intoid)
            {
                return false;
            }
            // ToList takes a snapshot because the loop removes items from issues, and removing
            // from a list while enumerating it directly would throw.
            foreach (IssuesType i in issues.Where(x => x.titleid == fromid).ToList())
            {
                IssuesType held = issues.FirstOrDefault(x => x.titleid == intoid && x.issue == i.issue);
                if (held == null)
                {
                    // The target holds no issue with this number, so the issue simply moves, and
                    // its copies move with it.
                    i.titleid = intoid;
                    continue;
                }
                // Copies of the duplicate move to the target's issue before the duplicate is
                // removed, so no copy points at a removed issue. Example: if both titles hold
                // issue 4, the source's copies of 4 join the target's issue 4.
                foreach (ComicsType c in comics.Where(x => x.issueid == i.id))
                {
                    c.issueid = held.id;
                }
                issues.Remove(i);
            }
            // Only the source title is removed. Its publisher, character and genre entries stay in
            // their lists.
            titles.RemoveAll(x => x.id == fromid);
            changed = true;
            return true;
        }
        #endregion

        #region Wants and subscriptions
        public void addwants(string title, int volume, int issue)
        {
            // Wants are not merged, so adding the same title, volume and issue twice keeps two
            // rows.
            wants.Add(new QueryType { Title = title, Volume = volume, Issue = issue });
            changed = true;
        }

        public List<QueryType> getwanttable() { return new List<QueryType>(wants); }
        public List<QueryReport> getwantdata() { return wants.Select(rowfor).ToList(); }

        /// <summary>
        /// One subscription per title and volume; a new call replaces its next issue.
        /// </summary>
        public void addsubscription(string title, int volume, int nextissue)
        {
            // Example: subscribing to Hulk volume 2 at issue 10 and later at issue 15 leaves one
            // row whose next issue is 15.
            QueryType s = subscriptions.FirstOrDefault(x => x.Title == title && x.Volume == volume);
            if (s == null)
            {
                s = new QueryType { Title = title, Volume = volume };
                subscriptions.Add(s);
            }
            s.Issue = nextissue;
            changed = true;
        }

        /// <summary>
        /// For every subscription, adds its next issue (when not held) and one copy of it, then
        /// moves the subscription on by one.
        /// </summary>
        public void addsubscriptions()
        {
            foreach (QueryType s in subscriptions)
            {
                // The issue is added with blank details and zero prices only when it is missing,
                // so an issue entered by hand keeps its details.
                if (findissueid(s.Title, s.Volume, s.Issue) == -1)
                {
                    addissues(s.Title, s.Volume, s.Issue, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                // When the title and volume are not held, addissues has refused the issue and
                // addcomic fails too, so the subscription stays on the same number for the next
                // run. Example: next issue 5 succeeds, a copy of 5 is added and the next issue
                // becomes 6. The changed flag comes from addissues and addcomic.
                if (addcomic(s.Title, s.Volume, s.Issue, 0, 0, DateTime.Today, string.Empty, string.Empty, string.Empty, 1, string.Empty))
                {
                    s.Issue++;
                }
            }
        }

        public List<QueryType> getsubtable() { return new List<QueryType>(subscriptions); }
        public List<QueryReport> getsubdata() { return subscriptions.Select(rowfor).ToList(); }

        private QueryReport rowfor(QueryType q)
        {
            // The lookup goes from the title name to the title id, the title, the publisher id and
            // then the publisher. A row whose title is not held gets an empty publisher, because
            // each step passes on -1 or an empty record.
            return new QueryReport { Title = q.Title, Volume = q.Volume, Issue = q.Issue, Publisher = findpublisher(findtitle(findtitleid(q.Title, q.Volume)).publisherid).publisher };
        }
        #endregion

        #region Copies with their issue and title
        /// <summary>
        /// A copy joined to its issue and title, so filters and rows can read all three without
        /// repeating the lookups.
        /// </summary>
        private struct Copy
        {
            public ComicsType comic;
            public IssuesType issue;
            public TitlesType title;
        }

        private IEnumerable<Copy> copies()
        {
            // Lazy: each enumeration looks up every copy's issue and title again, so each total or
            // table walks all copies with linear searches. A copy whose issue is missing gets
            // empty records and an empty title name.
            return comics.Select(c =>
            {
                IssuesType i = findissue(c.issueid);
                return new Copy { comic = c, issue = i, title = findtitle(i.titleid) };
            });
        }

        private string publisherof(Copy c) { return findpublisher(c.title.publisherid).publisher; }
        private string genreof(Copy c) { return findgenre(c.title.genreid).name; }
        private string characterof(Copy c) { return findcharacter(c.title.characterid).name; }

        private bool bycreator(Copy c, string name)
        {
            IssuesType i = c.issue;
            // The id check stops an empty name from matching unset roles, which findcreator turns
            // into an empty name. A creator who fills several roles in one issue still counts that
            // copy once.
            return new[] { i.writerid, i.artistid, i.coloristid, i.editorid, i.lettererid }.Any(id => findcreator(id).name == name && id != -1);
        }

        private static bool between(string name, string start, string end)
        {
            // The bounds may come in either order; swapping them keeps the range valid.
            if (string.Compare(start, end) > 0)
            {
                string swap = start;
                start = end;
                end = swap;
            }
            // Inclusive at both ends and culture-aware. Example: start X-Men and end Avengers are
            // swapped, and Batman lies between them, but X-Men Annual sorts after X-Men and falls
            // outside.
            return string.Compare(name, start) >= 0 && string.Compare(name, end) <= 0;
        }

        private static QueryType tablerow(Copy c)
        {
            // Title and volume come from the title record, so a copy whose issue is missing shows
            // an empty title and volume 0.
            return new QueryType { Title = c.title.title, Volume = c.title.volume, Issue = c.issue.issue, Condition = c.comic.condition };
        }

        private QueryReport reportrow(Copy c)
        {
            // Names are looked up by id, so an unset role or link shows an empty string. Paid and
            // value come from the copy, and story and cover details come from the issue.
            return new QueryReport
            {
                Title = c.title.title,
                Volume = c.title.volume,
                Issue = c.issue.issue,
                Publisher = publisherof(c),
                Condition = c.comic.condition,
                Paid = c.comic.paid,
                Value = c.comic.value,
                PurchaseDate = c.comic.purchasedate,
                Quantity = c.comic.quantity,
                Location = c.comic.location,
                StoryTitle = c.issue.storytitle,
                CoverDate = c.issue.coverdate,
                CoverPrice = c.issue.coverprice,
                Writer = findcreator(c.issue.writerid).name,
                Artist = findcreator(c.issue.artistid).name,
                Character = characterof(c),
                Villain = findVillain(c.issue.Villainid).name,
                Genre = genreof(c)
            };
        }
        #endregion

        #region Totals
        /// <summary>
        /// Counts copy records; the quantity field is not multiplied in, and the value sums add
        /// each copy's value once.
        /// </summary>
        public int getalltotal() { return comics.Count; }
        public double getvalue() { return comics.Sum(c => c.value); }
        public int gettitletotal(string title, int volume) { return titlecopies(title, volume).Count(); }
        public double gettitlevalue(string title, int volume) { return titlecopies(title, volume).Sum(c => c.comic.value); }
        /// <summary>
        /// Names compare exactly with the looked-up name. For genre and character, the empty name
        /// therefore counts copies whose title has none set.
        /// </summary>
        public int getpublishertotal(string name) { return copies().Count(c => publisherof(c) == name); }
        public double getpublishervalue(string name) { return copies().Where(c => publisherof(c) == name).Sum(c => c.comic.value); }
        public int getgenretotal(string name) { return copies().Count(c => genreof(c) == name); }
        public double getgenrevalue(string name) { return copies().Where(c => genreof(c) == name).Sum(c => c.comic.value); }
        public int getcharactertotal(string name) { return copies().Count(c => characterof(c) == name); }
        public double getcharactervalue(string name) { return copies().Where(c => characterof(c) == name).Sum(c => c.comic.value); }
        public int getcreatortotal(string name) { return copies().Count(c => bycreator(c, name)); }
        public double getcreatorvalue(string name) { return copies().Where(c => bycreator(c, name)).Sum(c => c.comic.value); }

        private IEnumerable<Copy> titlecopies(string title, int volume)
        {
            int titleid = findtitleid(title, volume);
            // The titleid check stops a missing title from matching copies whose title lookup came
            // back empty with id -1.
            return copies().Where(c => titleid != -1 && c.title.id == titleid);
        }
        #endregion

        #region Browser rows
        public List<QueryType> gettable() { return copies().Select(tablerow).ToList(); }
        /// <summary>
        /// Each range filter compares names with between, so start and end may be given in either
        /// order.
        /// </summary>
        public List<QueryType> gettitletable(string start, string end) { return copies().Where(c => between(c.title.title, start, end)).Select(tablerow).ToList(); }
        public List<QueryType> getpublishertable(string start, string end) { return copies().Where(c => between(publisherof(c), start, end)).Select(tablerow).ToList(); }
        public List<QueryType> getgenretable(string start, string end) { return copies().Where(c => between(genreof(c), start, end)).Select(tablerow).ToList(); }
        public List<QueryType> getcharactertable(string start, string end) { return copies().Where(c => between(characterof(c), start, end)).Select(tablerow).ToList(); }
        public List<QueryType> getcreatortable(string name) { return copies().Where(c => bycreator(c, name)).Select(tablerow).ToList(); }
        #endregion

        #region Report rows
        public List<QueryReport> getalldata() { return copies().Select(reportrow).ToList(); }
        /// <summary>
        /// Here name and filter are the two bounds of the range, in either order, just as start and
        /// end are for the tables.
        /// </summary>
        public List<QueryReport> gettitledata(string name, string filter) { return copies().Where(c => between(c.title.title, name, filter)).Select(reportrow).ToList(); }
        public List<QueryReport> getpublisherdata(string name, string filter) { return copies().Where(c => between(publisherof(c), name, filter)).Select(reportrow).ToList(); }
        public List<QueryReport> getgenredata(string name, string filter) { return copies().Where(c => between(genreof(c), name, filter)).Select(reportrow).ToList(); }
        public List<QueryReport> getcharacterdata(string name, string filter) { return copies().Where(c => between(characterof(c), name, filter)).Select(reportrow).ToList(); }
        public List<QueryReport> getcreatordata(string name) { return copies().Where(c => bycreator(c, name)).Select(reportrow).ToList(); }

        /// <summary>
        /// A row for each issue number from start to end of which the title and volume holds no
        /// copy.
        /// </summary>
        public List<QueryReport> misingissues(string title, int volume, int start, int end)
        {
            // Uses the issue numbers of copies held, not of issues held, so an issue entered
            // without a copy still counts as missing.
            List<int> held = titlecopies(title, volume).Select(c => c.issue.issue).ToList();
            // Math.Max stops the count going negative, which Enumerable.Range would reject, so an
            // end before the start gives no rows. Example: start 1 and end 5 with copies of 2 and
            // 4 give rows for 1, 3 and 5, each with its publisher filled in by rowfor.
            return Enumerable.Range(start, Math.Max(0, end - start + 1)).Where(n => !held.Contains(n))
                .Select(n => rowfor(new QueryType { Title = title, Volume = volume, Issue = n })).ToList();
        }
        #endregion
    }
}
