/*
 * Enumerations for choosing a sign source (picture or drawing), a plot output format, a corner
 * relative to a reference, and a usage kind.
 */
namespace MelleRia.Cad.PlugIn
{
    public enum SignType
    {
        ePicture,
        eDwg
    }

    public enum PlotType
    {
        eToPdf,
        eToPlt,
        eToDwf,
        eToTif,
        eToDevice
    }


    /// <summary>
    /// 相对位置
    /// </summary>
    public enum RelativePosition : int
    {
        //左下
        eLiftDown,
        //左上
        eLiftUp,
        //右上
        eRightUp,
        //右下
        eRightDown

    }

    public enum UseTypes
    {
        IsHXComment,
        OnOther
    }
}
