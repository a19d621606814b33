/*
 * Plain records of the collection, saved by protobuf-net under fixed member numbers. Their fields
 * are internal, so CBCollection in the same assembly writes them directly, while other code reads
 * them through the public getters. Records link to each other by integer ids, with -1 meaning no
 * record or no link. A record keeps its initial -1 id until CBCollection assigns one.
 */
using System;
using ProtoBuf;

namespace CBLibrary2
{
    /// <summary>
    /// One publisher. An id of -1 means the record is not held in a collection.
    /// </summary>
    [ProtoContract]
    public class PublisherType
    {
        /// <summary>
        /// IsRequired makes protobuf-net write the id even when it is 0. Without it, a 0 would not
        /// be written and a loaded record would keep the initializer's -1, so the first record of
        /// each list would lose its id.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] internal int id = -1;
        [ProtoMember(2)] internal string publisher = string.Empty;
        [ProtoMember(3)] internal string website = string.Empty;
        [ProtoMember(4)] internal string email = string.Empty;
        [ProtoMember(5)] internal string firsttitle = string.Empty;
        [ProtoMember(6)] internal string lasttitle = string.Empty;
        [ProtoMember(7)] internal string yearbegan = string.Empty;
        [ProtoMember(8)] internal string yearended = string.Empty;

        /// <summary>
        /// Sets everything but the id, which CBCollection assigns once; addpublisher and
        /// editpublisher both go through here.
        /// </summary>
        internal void set(string _publisher, string _website, string _email, string _firsttitle, string _lasttitle, string _yearbegan, string _yearended)
        {
            publisher = _publisher;
            website = _website;
            email = _email;
            firsttitle = _firsttitle;
            lasttitle = _lasttitle;
            yearbegan = _yearbegan;
            yearended = _yearended;
        }

        /// <summary>
        /// There is no id getter, so outside code gets a publisher's id from findpubid.
        /// </summary>
        public string getpublisher() { return publisher; }
        public string getwebsite() { return website; }
        public string getemail() { return email; }
        public string getfirsttitle() { return firsttitle; }
        public string getlasttitle() { return lasttitle; }
        public string getyearbegan() { return yearbegan; }
        public string getyearended() { return yearended; }
    }

    /// <summary>
    /// One title and volume, linked to its publisher, character and genre by id.
    /// </summary>
    [ProtoContract]
    public class TitlesType
    {
        [ProtoMember(1, IsRequired = true)] internal int id = -1;
        [ProtoMember(2)] internal string title = string.Empty;
        /// <summary>
        /// Not required, because its default of 0 matches the initializer, so an unwritten 0 reads
        /// back as 0.
        /// </summary>
        [ProtoMember(3)] internal int volume;
        /// <summary>
        /// Same rule as the id: IsRequired stops a link to the record with id 0 from reading back
        /// as -1, the no-link value.
        /// </summary>
        [ProtoMember(4, IsRequired = true)] internal int publisherid = -1;
        [ProtoMember(5)] internal string yearbegan = string.Empty;
        [ProtoMember(6)] internal string yearended = string.Empty;
        /// <summary>
        /// Stored as given; nothing here ties them to the issues actually held.
        /// </summary>
        [ProtoMember(7)] internal int firstissue;
        [ProtoMember(8)] internal int lastissue;
        [ProtoMember(9, IsRequired = true)] internal int characterid = -1;
        [ProtoMember(10, IsRequired = true)] internal int genreid = -1;

        public string gettitle() { return title; }
        public int getvolume() { return volume; }
        public int getpublisherid() { return publisherid; }
        public string getyearbegan() { return yearbegan; }
        public string getyearended() { return yearended; }
        public int getfirstissue() { return firstissue; }
        public int getlastissue() { return lastissue; }
        public int getcharacterid() { return characterid; }
        public int getgenreid() { return genreid; }
    }

    /// <summary>
    /// One issue of a title, with its story, creators, cover scan (base64 text) and the price of
    /// each grade.
    /// </summary>
    [ProtoContract]
    public class IssuesType
    {
        [ProtoMember(1, IsRequired = true)] internal int id = -1;
        /// <summary>
        /// Set by setissue from the title and volume names, and moved to another title by
        /// MergeTitles.
        /// </summary>
        [ProtoMember(2, IsRequired = true)] internal int titleid = -1;
        [ProtoMember(3)] internal int issue;
        [ProtoMember(4)] internal string storytitle = string.Empty;
        [ProtoMember(5)] internal string coverdate = string.Empty;
        [ProtoMember(6)] internal string coverprice = string.Empty;
        /// <summary>
        /// Cleared for every issue by RemoveImages.
        /// </summary>
        [ProtoMember(7)] internal string scan = string.Empty;
        /// <summary>
        /// Five creator roles, each an id into the one creators list, or -1 when the role was left
        /// blank.
        /// </summary>
        [ProtoMember(8, IsRequired = true)] internal int writerid = -1;
        [ProtoMember(9, IsRequired = true)] internal int artistid = -1;
        [ProtoMember(10, IsRequired = true)] internal int coloristid = -1;
        [ProtoMember(11, IsRequired = true)] internal int editorid = -1;
        [ProtoMember(12, IsRequired = true)] internal int lettererid = -1;
        [ProtoMember(13)] internal string storydescription = string.Empty;
        [ProtoMember(14, IsRequired = true)] internal int Villainid = -1;
        /// <summary>
        /// Prices per grade follow the order of the conditions list, fair before poor. setissue
        /// assigns them by name, so the poor-before-fair parameter order of addissues still fills
        /// each field correctly.
        /// </summary>
        [ProtoMember(15)] internal double mint;
        [ProtoMember(16)] internal double nearmint;
        [ProtoMember(17)] internal double veryfine;
        [ProtoMember(18)] internal double fine;
        [ProtoMember(19)] internal double verygood;
        [ProtoMember(20)] internal double good;
        [ProtoMember(21)] internal double fair;
        [ProtoMember(22)] internal double poor;
        [ProtoMember(23)] internal double coverless;

        public int getid() { return id; }
        public int gettitleid() { return titleid; }
        public int getissue() { return issue; }
        public string getstorytitle() { return storytitle; }
        public string getcoverdate() { return coverdate; }
        public string getcoverprice() { return coverprice; }
        public string getscan() { return scan; }
        public int getwriterid() { return writerid; }
        public int getartistid() { return artistid; }
        public int getcoloristid() { return coloristid; }
        public int geteditorid() { return editorid; }
        public int getlettererid() { return lettererid; }
        public string getstorydescription() { return storydescription; }
        public int getVillainid() { return Villainid; }
        public double getmint() { return mint; }
        public double getnearmint() { return nearmint; }
        public double getveryfine() { return veryfine; }
        public double getfine() { return fine; }
        public double getverygood() { return verygood; }
        public double getgood() { return good; }
        public double getfair() { return fair; }
        public double getpoor() { return poor; }
        public double getcoverless() { return coverless; }
    }

    /// <summary>
    /// One owned copy of an issue.
    /// </summary>
    [ProtoContract]
    public class ComicsType
    {
        [ProtoMember(1, IsRequired = true)] internal int id = -1;
        /// <summary>
        /// Set by addcomic and editcomic only after findissueid has found the issue; MergeTitles
        /// can move it to another issue.
        /// </summary>
        [ProtoMember(2, IsRequired = true)] internal int issueid = -1;
        [ProtoMember(3)] internal double paid;
        [ProtoMember(4)] internal double value;
        [ProtoMember(5)] internal DateTime purchasedate;
        /// <summary>
        /// findcomicid compares it exactly; it is free text and is not checked against the
        /// conditions list.
        /// </summary>
        [ProtoMember(6)] internal string condition = string.Empty;
        [ProtoMember(7)] internal string whiteness = string.Empty;
        [ProtoMember(8)] internal string description = string.Empty;
        [ProtoMember(9)] internal int quantity;
        [ProtoMember(10)] internal string location = string.Empty;

        /// <summary>
        /// Sets everything but the id. addcomic calls it after assigning a new id, and editcomic
        /// keeps the existing one.
        /// </summary>
        internal void set(int _issueid, double _paid, double _value, DateTime _purchasedate, string _condition, string _whiteness, string _description, int _quantity, string _location)
        {
            issueid = _issueid;
            paid = _paid;
            value = _value;
            purchasedate = _purchasedate;
            condition = _condition;
            whiteness = _whiteness;
            description = _description;
            quantity = _quantity;
            location = _location;
        }

        public int getid() { return id; }
        public int getissueid() { return issueid; }
        public double getpaid() { return paid; }
        public double getvalue() { return value; }
        public DateTime getpurchasedate() { return purchasedate; }
        public string getcondition() { return condition; }
        public string getwhiteness() { return whiteness; }
        public string getdescription() { return description; }
        public int getquantity() { return quantity; }
        public string getlocation() { return location; }
    }

    /// <summary>
    /// One named entry of the creator, genre, character or villain lists.
    /// </summary>
    [ProtoContract]
    public class NameType
    {
        /// <summary>
        /// Names added by CBCollection get ids from 0 upward through nextid; -1 is what the empty
        /// result of findname carries.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] internal int id = -1;
        [ProtoMember(2)] internal string name = string.Empty;

        public string getname() { return name; }
    }
}
