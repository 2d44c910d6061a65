/*
 * Plain data holders for font settings. FontInf describes one font by name, display name and file
 * path, and TextStyleInf records a text style's old and new font, font style and big font. Both
 * constructors set every string property to an empty string, except UseBigFont, which starts as
 * "0", so no property is null until a caller assigns one.
 */
using MelleRia.Cad.Common;
using ZwCAD = ZwSoft.ZwCAD;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 字体信息
    /// </summary>
    public class FontInf
    {
        /// <summary>
        /// Starting from empty strings lets callers concatenate or compare these properties without
        /// null checks.
        /// </summary>
        public FontInf()
        {
            Name = "";
            ShowName = "";
            Path = "";
        }
        /// <summary>
        /// 字体名称
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// 字体显示名称
        /// </summary>
        public string ShowName
        {
            get; set;
        }

        /// <summary>
        /// 字体文件路径
        /// </summary>
        public string Path
        {
            get; set;
        }
    }
  
    /// <summary>
    /// 字体样式类，保存新旧字体样式
    /// </summary>
    public class TextStyleInf
    {
        public TextStyleInf()
        {
            StyleName = "";
            OldFontName = "";
            OldFontStyle = "";
            OldBigFontName = "";
            NewFontName = "";
            NewFontStyle = "";
            NewBigFontName = "";
            UseBigFont = "0";
        }
        #region 属性定义
        public string StyleName
        {
            get; set;
        }
        public string OldFontName
        {
            get; set;
        }
        public string OldFontStyle
        {
            get; set;
        }
        public string OldBigFontName
        {
            get; set;
        }
        public string NewFontName
        {
            get; set;
        }
        public string NewFontStyle
        {
            get; set;
        }
        public string NewBigFontName
        {
            get; set;
        }
        public string UseBigFont
        {
            get; set;
        }
        #endregion
    }

}
