using ProtoBuf;

namespace CBLibrary2
{
    /// <summary>
    /// The look of one report column: its field name, font, padding, border and width, and the
    /// font and colours of its heading cell and of its data cells.
    /// </summary>
    [ProtoContract]
    public class ReportCellStyle
    {
        [ProtoMember(1)] public string Name { get; set; }
        [ProtoMember(2)] public string FontName { get; set; }
        [ProtoMember(3)] public string PaddingLeft { get; set; }
        [ProtoMember(4)] public string PaddingRight { get; set; }
        [ProtoMember(5)] public string PaddingTop { get; set; }
        [ProtoMember(6)] public string PaddingBottom { get; set; }
        [ProtoMember(7)] public string BorderColor { get; set; }
        [ProtoMember(8)] public string BorderStyle { get; set; }
        [ProtoMember(9)] public string Width { get; set; }
        [ProtoMember(10)] public ReportRowStyle HeadingRow { get; set; }
        [ProtoMember(11)] public ReportRowStyle DataRow { get; set; }

        private ReportCellStyle()
        {
        }

        public ReportCellStyle(string name, string fontName, string paddingLeft, string paddingRight, string paddingTop, string paddingBottom, string borderColor, string borderStyle, string width,
            string headingFontSize, string headingFontWeight, string headingFontColor, string headingBackground,
            string dataFontSize, string dataFontWeight, string dataFontColor, string dataBackground)
        {
            Name = name;
            FontName = fontName;
            PaddingLeft = paddingLeft;
            PaddingRight = paddingRight;
            PaddingTop = paddingTop;
            PaddingBottom = paddingBottom;
            BorderColor = borderColor;
            BorderStyle = borderStyle;
            Width = width;
            HeadingRow = new ReportRowStyle { FontSize = headingFontSize, FontWeight = headingFontWeight, FontColor = headingFontColor, BackgroundColor = headingBackground };
            DataRow = new ReportRowStyle { FontSize = dataFontSize, FontWeight = dataFontWeight, FontColor = dataFontColor, BackgroundColor = dataBackground };
        }
    }

    /// <summary>
    /// The font and colours of one row kind (heading or data) of a report column.
    /// </summary>
    [ProtoContract]
    public class ReportRowStyle
    {
        [ProtoMember(1)] public string FontSize { get; set; }
        [ProtoMember(2)] public string FontWeight { get; set; }
        [ProtoMember(3)] public string FontColor { get; set; }
        [ProtoMember(4)] public string BackgroundColor { get; set; }
    }
}
