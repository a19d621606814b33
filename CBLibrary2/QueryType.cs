using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace CBLibrary2
{
    /// <summary>
    /// One row of the browser's grid; the grid's columns come from these properties. Wants and
    /// subscriptions are stored as these rows too.
    /// </summary>
    [ProtoContract]
    public class QueryType
    {
        [ProtoMember(1)] public string Title { get; set; } = string.Empty;
        [ProtoMember(2)] public int Volume { get; set; }
        [ProtoMember(3)] public int Issue { get; set; }
        [ProtoMember(4)] public string Condition { get; set; } = string.Empty;
    }

    /// <summary>
    /// One row of a printed report; every property can be chosen as a report column.
    /// </summary>
    public class QueryReport
    {
        public string Title { get; set; } = string.Empty;
        public int Volume { get; set; }
        public int Issue { get; set; }
        public string Publisher { get; set; } = string.Empty;
        public string Condition { get; set; } = string.Empty;
        public double Paid { get; set; }
        public double Value { get; set; }
        public DateTime PurchaseDate { get; set; }
        public int Quantity { get; set; }
        public string Location { get; set; } = string.Empty;
        public string StoryTitle { get; set; } = string.Empty;
        public string CoverDate { get; set; } = string.Empty;
        public string CoverPrice { get; set; } = string.Empty;
        public string Writer { get; set; } = string.Empty;
        public string Artist { get; set; } = string.Empty;
        public string Character { get; set; } = string.Empty;
        public string Villain { get; set; } = string.Empty;
        public string Genre { get; set; } = string.Empty;

        /// <summary>
        /// One field per property, in declaration order.
        /// </summary>
        public static List<FieldType> getFields()
        {
            return typeof(QueryReport).GetProperties().Select(p => new FieldType { Name = p.Name, Type = p.PropertyType.Name }).ToList();
        }
    }

    /// <summary>
    /// The name and type name of one report field; fields sort by name.
    /// </summary>
    public class FieldType : IComparable<FieldType>
    {
        public string Name { get; set; }
        public string Type { get; set; }

        public int CompareTo(FieldType other)
        {
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
    }
}
