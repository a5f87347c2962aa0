namespace BraraVan.Modules.Vnc
{
    /// <summary>
    /// Reasons for ending or declining a session, covering refused or stopped sharing and control,
    /// and a busy contact.
    /// </summary>
    public enum SessionTerminateReason
    {
        /// <summary>
        /// 拒绝接受桌面共享
        /// </summary>
        RefuseView,
        /// <summary>
        /// 拒绝接受桌面远程控制
        /// </summary>
        RefuseControl,
        /// <summary>
        /// 停止桌面共享
        /// </summary>
        StopView,
        /// <summary>
        /// 停止远程控制桌面
        /// </summary>
        StopControl,
        /// <summary>
        /// 忙碌中
        /// </summary>
        Busy,
    }
}
