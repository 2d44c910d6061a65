/*
 * Plain carriers for drawing-frame management and related table data: frame types with their
 * config file, frame templates, backstage attribute-extraction schemes with one box per attribute,
 * material table rows and named frame attributes. They hold no logic; a template points at its
 * type through FrameTypeID as a string.
 */
namespace MelleRia.Common.Base.DTO
{
    /// <summary>图框类型</summary>
    public class FrameManageTypeInfoDTO
    {
        public string ID { get; set; }
        public string FrameTypeName { get; set; }
        /// <summary>图框类型的配置文件（borderconfig.xml）</summary>
        public string ConfigFileID { get; set; }
        public string Designer { get; set; }
        public string DesignerID { get; set; }
    }

    /// <summary>图框模板</summary>
    public class FrameManageInfoDTO
    {
        public string ID { get; set; }
        public string TemplateName { get; set; }
        public string FrameType { get; set; }
        /// <summary>
        /// FrameType and FrameTypeID are two independent strings; nothing here keeps them in step.
        /// </summary>
        public string FrameTypeID { get; set; }
        public string FileID { get; set; }
        public string Designer { get; set; }
        public string DesignerID { get; set; }
    }

    /// <summary>后台属性提取方案</summary>
    public class BackstageTemplateDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>方案的属性位置（BackstageTemplateAttDTO 列表的 JSON）</summary>
        public string Info { get; set; }
        public string Designer { get; set; }
        public string DesignerID { get; set; }
    }

    /// <summary>后台方案中一个属性的位置</summary>
    public class BackstageTemplateAttDTO
    {
        public string Name { get; set; }
        /// <summary>
        /// PositionX, PositionY, Width and Height describe one box; nothing here fixes which corner
        /// the position is.
        /// </summary>
        public double PositionX { get; set; }
        public double PositionY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>材料表的一行</summary>
    public class MaterialDTO
    {
        public int SortIndex { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Specs { get; set; }
        public string Material { get; set; }
        public string Standard { get; set; }
        public string Unit { get; set; }
        public double Number { get; set; }
        public double Weight { get; set; }
        /// <summary>
        /// Stored, not computed: the row does not derive it from Number and Weight, so 4 pieces at
        /// 2.5 give 10 only if whoever fills the row sets it.
        /// </summary>
        public double TotalWeight { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>图框的一个属性（名称、值）</summary>
    public class AttburiteColInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
