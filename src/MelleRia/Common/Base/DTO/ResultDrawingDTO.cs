/*
 * Carries a result drawing with its stored files, workflow and co-sign state, and links back to
 * the design drawing it came from; SplitDrawingInfo carries one layout split out of a main
 * drawing. Several members hold text whose format this type does not define, such as frame
 * attributes, PDF signature positions and co-sign info.
 */
namespace MelleRia.Common.Base.DTO
{
    /// <summary>
    /// 成果图纸信息
    /// </summary>
    public class ResultDrawingDTO
    {
        public string ID { get; set; }
        public string ParentID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// A string here, unlike the int DrawingInfoDTO.Version, so comparing the two needs a
        /// conversion.
        /// </summary>
        public string Version { get; set; }
        public string PrjID { get; set; }
        public string PrjNodeID { get; set; }
        public string MajorCode { get; set; }
        public string Suffix { get; set; }
        public string FilePath { get; set; }
        public long FileLength { get; set; }
        public string MainFileID { get; set; }
        public string XrefsFileID { get; set; }
        public string FontFileID { get; set; }
        public string PDFFileID { get; set; }
        public string Designer { get; set; }
        public string DesignerID { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// State and CoSignState both default to their Initial members when not set.
        /// </summary>
        public PackageStateTypes State { get; set; }
        public CoSignStateTypes CoSignState { get; set; }
        public bool IsCosign { get; set; }
        public string CosignInfo { get; set; }
        public bool IsNew { get; set; }
        public bool IsAuditTodo { get; set; }
        public bool IsCurrentExecuting { get; set; }
        /// <summary>所在审核流程</summary>
        public string FlowID { get; set; }
        public string AuditPathID { get; set; }
        public string QuickChangeID { get; set; }
        /// <summary>拆分出的成果：主成果的版本</summary>
        public string ParentVersion { get; set; }
        public string DesignDrawingId { get; set; }
        public string DesignDrawingCurrentVersionID { get; set; }
        public string DrawingCode { get; set; }
        public string DrawingVersion { get; set; }
        public string FrameSize { get; set; }
        /// <summary>
        /// A decimal, so adding values such as 0.1 and 0.2 gives exactly 0.3.
        /// </summary>
        public decimal ToA1 { get; set; }
        public string FrameAllAttInfo { get; set; }
        public string PDFSignPositionInfo { get; set; }
        public string MonomerInfo { get; set; }
        public string PhaseValue { get; set; }
    }

    /// <summary>
    /// 拆分出的一张图纸（布局）
    /// </summary>
    public class SplitDrawingInfo
    {
        /// <summary>
        /// Public fields rather than properties: WinForms data binding and property-only
        /// serializers do not see them.
        /// </summary>
        public string _Index;
        public string _LayoutName;
        public string _DrawingCode;
        public string _DrawingName;
        public string _DrawingUnit;
        public string _DrawingVersion;
        public decimal _ToA1;
        public string _AllAttInfo;
        public string _MainDrawingCode;
        public string _MainDrawingName;
        public string _MainDrawingPath;
        public string _SplitDrawingFileName;
    }
}
