namespace MelleRia.Common.Base.DTO
{
    /// <summary>
    /// 设计图纸信息
    /// </summary>
    public class DrawingInfoDTO
    {
    }
}

namespace MelleRia.Common.Base.Common
{
}
