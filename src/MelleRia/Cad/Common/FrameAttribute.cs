/*
 * Plain data holders with no logic. A FrameAttribute keeps one attribute's tag, value, visibility
 * and text settings. A FrameAttributGroup collects these for one frame, along with its ids,
 * layout, file and size.
 */
using System.Collections.Generic;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 图框的一个属性
    /// </summary>
    public class FrameAttribute
    {
        public string attTag;
        public string attValue;
        public bool isHide;
        public string textStyle;
        public double height;
        public double widthFactor;
    }

    /// <summary>
    /// 一个图框的属性组
    /// </summary>
    public class FrameAttributGroup
    {
        public long blockId;
        public long handleValue;
        public string layoutName;
        public string fileName;
        public string size;
        public List<FrameAttribute> frameAttlst = new List<FrameAttribute>();
    }
}

namespace MelleRia.Cad.Common.Common
{
}
