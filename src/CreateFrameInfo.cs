using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 布图
    /// </summary>
    public class CreateFrameInfo
    {
        /// <summary>
        /// frameType, direction, size and tuqianName are joined with underscores to form the
        /// template file name, so none of them may contain characters invalid in a file name.
        /// </summary>
        public string frameType;
        /// <summary>
        /// 方向
        /// </summary>
        public string direction;
        /// <summary>
        /// 规格
        /// </summary>
        public string size;

        /// <summary>
        /// 几何信息 长
        /// </summary>
        public double length;

        /// <summary>
        /// 几何信息 宽
        /// </summary>
        public double width;

        //图签名称
        public string tuqianName;

        //比例因子
        public double scaleFactor = 0;

        public string OneToScale;
    }
}
