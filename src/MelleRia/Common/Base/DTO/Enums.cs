/*
 * Enumerations shared by the DTOs, plus a helper that reads an enum value's Description attribute.
 * BranchTypes gives several names to one value through explicit aliases. The other enums list
 * spellings that differ only in case or language, such as MAJOR, Major and 专业, as separate
 * members, so similar meanings compare equal only when aliased.
 */
using System;
using System.ComponentModel;

namespace MelleRia.Common.Base.DTO
{
    /// <summary>数据分区（设计区、提资区、成果区…）。一个分区的各个名称取同一个值，全称在前</summary>
    public enum BranchTypes
    {
        NULL,
        Trunk,
        A,
        Audit,
        B,
        BRANCH,
        Backstage,
        设计区,
        /// <summary>
        /// Aliases of 设计区 have the same number, so comparisons treat them as one value, but
        /// ToString may return any of the names for it.
        /// </summary>
        设计 = 设计区,
        Design = 设计区,
        DesignBranch = 设计区,
        /// <summary>
        /// An implicit member counts on from the member just before it, alias or not: Doc follows
        /// DesignBranch = 7, so Doc is 8. Inserting or moving members shifts these numbers and
        /// changes any value stored as a number.
        /// </summary>
        Doc,
        Drafting,
        提资区,
        提资 = 提资区,
        Fetch = 提资区,
        FectchBranch = 提资区,
        MAIN,
        Major,
        MelleRia,
        Researching,
        Result,
        /// <summary>
        /// Submittal and C share Result's value, 15 when counting from NULL as 0.
        /// </summary>
        Submittal = Result,
        C = Result,
        Share,
        Version,
        WORK = 设计区,
        Work = 设计区,
        自建,
        送提资
    }

    /// <summary>项目树节点类型</summary>
    public enum NodeTypes
    {
        /// <summary>
        /// Empty is 0, the value of an unset NodeTypes field.
        /// </summary>
        Empty,
        ALL,
        BRANCH,
        BRANCH_YXFYQ,
        Branch,
        ConsignFolder,
        DesignRes,
        DesignUnit,
        Discipline,
        DisciplineBranch,
        Engineer,
        Entrust,
        Folder,
        FolderRoot,
        Library,
        MAJOR,
        Major,
        MajorFolder,
        MajorItem,
        MonomerFolder,
        ND_FetchRoot,
        ND_MYATT,
        ND_PRJROOT,
        ND_SUBITM,
        ND_SUBPRJ,
        NO_DESIGNFOLDER,
        NewMajor,
        PROJECT,
        PROJECT_MAJOR,
        PackageFolder,
        PackageTrans,
        PluginSpace,
        PrjHomeNode,
        Professional,
        ProfessionalFolder,
        Project,
        ProjectFolder,
        ProjectNode,
        Publish,
        Purchase,
        Root,
        SelfFolder,
        ShareArea,
        ShareFolder,
        SubFolder,
        SubProject,
        VersionFolder,
        WBS,
        WBS转向,
        monomerFolder,
        project,
        专业,
        专业目录,
        专业目录集合,
        专业节点,
        工作区目录,
        板块节点,
        项目树节点,
        项目节点
    }

    /// <summary>成果（包）状态与审核环节</summary>
    public enum PackageStateTypes
    {
        /// <summary>
        /// Initial is 0, so an unset State or stage reads as Initial.
        /// </summary>
        Initial,
        AppovalForImplemen,
        Approval,
        Audit,
        Authorisation,
        Build,
        Check,
        CheckCollegiately,
        CheckStand,
        ChiefDesignReject,
        Countersign,
        CountersignLead,
        Countersigned,
        Current,
        Design,
        EditFinish,
        EditProcess,
        FailRes,
        Finished,
        MainEditorAudit,
        NotToAudit,
        PACKAGE_STATE_INITED,
        PACKAGE_STATE_SENDED,
        PACKAGE_STATE_TRANSIMITED,
        PassRes,
        Print,
        Proofread,
        Qualified,
        Ratify,
        Rejected,
        Remarks,
        ResultCheck,
        Revision,
        Safety,
        Submit,
        Transfer,
        UnAudited,
        Validation,
        WaitCheck,
        back,
        checking,
        notaudit,
        会签,
        会议纪要签发,
        制图,
        协同模型总图审核,
        协同目录汇签,
        协同签字,
        复核,
        审查,
        审核,
        描校,
        提交,
        校核,
        登记,
        设计
    }
    /// <summary>成果的会签转换状态</summary>
    public enum CoSignStateTypes
    {
        Initial,
        NotToConvert,
        Convert
    }

    /// <summary>节点（设计任务）状态</summary>
    public enum NodeState
    {
        /// <summary>
        /// NotStart is 0, the value of an unset NodeState.
        /// </summary>
        NotStart,
        Start,
        Finish
    }

    /// <summary>审核任务类型</summary>
    public enum AuditType
    {
        /// <summary>
        /// Descriptions repeat (设计变更 on DesignChange and DESIGN_CHANGE, 提资 on Fetch and FETCH), so
        /// a label cannot be turned back into a single value.
        /// </summary>
        [Description("校审")] Audit,
        [Description("会签")] Counter,
        [Description("提资")] Fetch,
        [Description("项目文件审核")] PrjFileAudit,
        [Description("设计变更通知单审核")] DesignChangeNoticeAudit,
        [Description("培训任务审核")] TrainTaskAudit,
        [Description("提资审核")] FetchAudit,
        [Description("设计变更")] DesignChange,
        [Description("设计变更")] DESIGN_CHANGE,
        [Description("计划")] PLAN,
        [Description("提资")] FETCH,
        [Description("设计变更通知单")] DCN,
        [Description("快速变更")] QUICKCHANGE
    }

    /// <summary>提到共享区的资料来源</summary>
    public enum ShareInfoSourceType
    {
        /// <summary>
        /// ShareInfoSourceType.提资区 is 0 while BranchTypes.提资区 is 10; casting one enum to the other
        /// by number loses the meaning.
        /// </summary>
        提资区,
        共享区
    }

    /// <summary>设计变更申请的审批状态</summary>
    public enum TaskWorkChangeState
    {
        Applying,
        Passed,
        Rejected
    }

    public static class EnumExtensions
    {
        /// <summary>枚举值的 Description 特性文字，没有时为值名</summary>
        public static string GetDescription(this Enum value)
        {
            // Looks up the member field named by ToString and reads its DescriptionAttribute. For
            // a value with no member, e.g. (AuditType)99, ToString gives "99", no field matches,
            // and "99" comes back.
            var field = value.GetType().GetField(value.ToString());
            var att = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return att == null ? value.ToString() : att.Description;
        }
    }
}
