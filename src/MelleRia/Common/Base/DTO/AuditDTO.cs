/*
 * Data carriers for the audit workflow: pending audit tasks, review marks and their drawn shape,
 * stamps, PDF signature positions, plot records, per-product sign records and project members.
 * They hold no logic apart from a shallow copy of a mark, and they link to each other only through
 * string IDs or serialized text, such as a mark's EntityInfoJosn.
 */
using System;
using System.Collections.Generic;

namespace MelleRia.Common.Base.DTO
{
    /// <summary>待办审核任务</summary>
    public class AuditListInfoDTO
    {
        public string ID { get; set; }
        public string PrjId { get; set; }
        public string TaskExecID { get; set; }
        /// <summary>
        /// The task kind; its Description text, read with GetDescription, gives a label, e.g.
        /// Counter reads 会签. An unset value reads as Audit, the member with value 0.
        /// </summary>
        public AuditType AuditType { get; set; }
        /// <summary>当前环节</summary>
        public PackageStateTypes AuditCurrent { get; set; }
        public string DesignerID { get; set; }
        public bool IsExecuting { get; set; }
    }

    /// <summary>审核批注</summary>
    public class AuditMarkInfoDTO
    {
        public string ID { get; set; }
        /// <summary>序号（文字）</summary>
        public string Index { get; set; }
        public string Code { get; set; }
        public string DrawingID { get; set; }
        public string DrawingCode { get; set; }
        public string DrawingName { get; set; }
        public string MarkType { get; set; }
        /// <summary>提出批注的审核环节</summary>
        public PackageStateTypes AuditType { get; set; }
        public string AuditMistakeType { get; set; }
        public string AuditContent { get; set; }
        public string AuditContentResponse { get; set; }
        /// <summary>未处理 / 已处理 / 部分修改 / 拒绝修改 / 有异议</summary>
        public string OpinionState { get; set; }
        public DateTime QuestionTime { get; set; }
        public string ReviseUserID { get; set; }
        public string ReviseUserName { get; set; }
        /// <summary>批注图形的 JSON（AuditMarkEntDTO）</summary>
        public string EntityInfoJosn { get; set; }
        public bool PushNotifications { get; set; }

        /// <summary>
        /// Shallow MemberwiseClone; every member is a string, enum, bool or DateTime, so the copy
        /// shares nothing that can change.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>批注在图中的图形</summary>
    public class AuditMarkEntDTO
    {
        /// <summary>标准批注 / 引线批注 / 框选引线批注</summary>
        public string Type { get; set; }
        public string LayoutName { get; set; }
        public double Scale { get; set; }
        /// <summary>
        /// Opposite corners of the mark's box, each split into separate X and Y doubles.
        /// </summary>
        public double RectMinPtX { get; set; }
        public double RectMinPtY { get; set; }
        public double RectMaxPtX { get; set; }
        public double RectMaxPtY { get; set; }
        /// <summary>
        /// Start and end of the leader line, split into X and Y like the box.
        /// </summary>
        public double LeadLineStartPtX { get; set; }
        public double LeadLineStartPtY { get; set; }
        public double LeadLineEndPtX { get; set; }
        public double LeadLineEndPtY { get; set; }
    }

    /// <summary>成果的出图章（主章及随章）</summary>
    public class StampInfoDTO
    {
        public string ProductID { get; set; }
        public string MainID { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance can take IDs without a null check; the public
        /// setter can still put null here.
        /// </summary>
        public List<string> EntourageIDs { get; set; } = new List<string>();
    }

    /// <summary>PDF 上签字的位置</summary>
    public class PDFSignPositionDTO
    {
        public string FrameGroup { get; set; }
        public string FrameType { get; set; }
        public string FrameSize { get; set; }
        public double PaperWidth { get; set; }
        public double PaperHeight { get; set; }
        /// <summary>
        /// All three lists start empty; nothing in the type keeps them the same length.
        /// </summary>
        public List<string> AuditRoles { get; set; } = new List<string>();
        public List<double> PositionXs { get; set; } = new List<double>();
        public List<double> PositionYs { get; set; } = new List<double>();
    }

    /// <summary>打印记录</summary>
    public class PlotInfoDTO
    {
        public string ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string ProjectCode { get; set; }
        public string FileID { get; set; }
        /// <summary>PDF / PLT / …</summary>
        public string PlotFlieType { get; set; }
        /// <summary>过程图 / 成品图</summary>
        public string PlotType { get; set; }
        public string Size { get; set; }
        public string Source { get; set; }
        public string Remarks { get; set; }
    }
}

namespace MelleRia.Common.Base.DTO
{
    /// <summary>成果的一条审签记录（签名人、环节、日期；条码与产品）</summary>
    public class AuditSignInfo
    {
        public string ProductID { get; set; }
        public string ProductCode { get; set; }
        /// <summary>条码序号</summary>
        public string SN { get; set; }
        /// <summary>
        /// AuditStep and the free-text AuditStepDes are separate members that nothing here keeps in
        /// agreement.
        /// </summary>
        public PackageStateTypes AuditStep { get; set; }
        public string AuditStepDes { get; set; }
        public string SignUserID { get; set; }
        public string SignUserName { get; set; }
        public string SignMajor { get; set; }
        public DateTime SignDate { get; set; }
    }

    /// <summary>项目成员</summary>
    public class ProjectMember
    {
        public string ID { get; set; }
        public string UserName { get; set; }
    }
}
