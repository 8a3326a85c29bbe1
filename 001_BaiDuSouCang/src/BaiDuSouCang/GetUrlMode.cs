namespace BaiDuSouCang
{
    /// <summary>
    /// 获取URL的方式
    /// </summary>
    public enum GetUrlMode
    {
        /// <summary>
        /// 随机
        /// </summary>
        Random,
        /// <summary>
        /// 轮换
        /// </summary>
        Rotation,
        /// <summary>
        /// 获取SouCang所有URL
        /// </summary>
        All
    }
}
