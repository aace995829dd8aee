namespace AppInterFace
{
    /// <summary>
    /// 业务处理类的基类: 与医院 HIS 的接口
    /// </summary>
    public class BzInterFace
    {
    }
}
