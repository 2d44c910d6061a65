/*
 * Plain data holders with no behaviour: one attribute of a batch edit, an empty hook type, and the
 * files a plot produces, for one drawing in PlotFileInfo and for a split set of results in
 * SpiltPlotFileInfo.
 */
using System.Collections.Generic;

namespace MelleRia.Cad.Common
{
    /// <summary>批量修改的一个属性：标签与新值（"(多个)" 为不改）</summary>
    public class BatchModifyAttInfo
    {
        public string AttributeTag { get; set; }
        public string AttributeValue { get; set; }
    }

    /// <summary>键盘钩子：宿主中无全局键盘钩子，只保留类型</summary>
    public class KeyBordHook
    {
    }

    /// <summary>一张成果图纸打印出的各种文件</summary>
    public class PlotFileInfo
    {
        public MelleRia.Common.Base.DTO.ResultDrawingDTO belongResult;
        public string PDFFilePath;
        public string DWFFilePath;
        public string PLTFilePath;
        public string TIFFilePath;
    }

    /// <summary>拆分出的各成果及其打印文件</summary>
    public class SpiltPlotFileInfo
    {
        public string strPackageID;
        public MelleRia.Common.Base.DTO.ResultDrawingDTO MianResult;
        public List<MelleRia.Common.Base.DTO.ResultDrawingDTO> BelongResults = new List<MelleRia.Common.Base.DTO.ResultDrawingDTO>();
        /// <summary>
        /// The four path lists start empty and are filled independently; nothing here ties their
        /// positions to BelongResults.
        /// </summary>
        public List<string> PDFFilePaths = new List<string>();
        public List<string> DWFFilePaths = new List<string>();
        public List<string> PLTFilePaths = new List<string>();
        public List<string> TIFFilePaths = new List<string>();
    }
}
