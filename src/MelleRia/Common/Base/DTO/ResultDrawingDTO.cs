namespace MelleRia.Common.Base.DTO
{
    /// <summary>
    /// 成果图纸信息
    /// </summary>
    public class ResultDrawingDTO
    {
    }
}
