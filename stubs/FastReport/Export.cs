// Stand-in for the FastReport library's exports, which the package registry here does not serve.
// They hold only the settings that DesignPrinter sets; Report.Export writes them into its output.
namespace FastReport.Export
{
    public class ExportBase
    {
        public bool ShowProgress { get; set; }

        public bool OpenAfterExport { get; set; }
    }
}

namespace FastReport.Export.OoXML
{
    public class Excel2007Export : ExportBase
    {
        public enum PrintFitMode
        {
            FitAllColumsOnOnePage,
        }

        public bool Wysiwyg { get; set; }

        public bool PageBreaks { get; set; }

        public bool Seamless { get; set; }

        public bool SplitPages { get; set; }

        public bool ShowGridlines { get; set; }

        public bool GeneralToText { get; set; }

        public PrintFitMode PrintFit { get; set; }
    }

    public class Word2007Export : ExportBase
    {
        public enum RowHeightType
        {
            Minimum,
        }

        public bool Wysiwyg { get; set; }

        public bool PrintOptimized { get; set; }

        public RowHeightType RowHeight { get; set; }
    }
}

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
        public bool PrintOptimized { get; set; }
    }
}
