namespace Peldevio
{
    /// <summary>
    /// 缩略显示的状态，对应名为 ZoomInState / ZoomOutState 的视觉状态。
    /// </summary>
    public enum ZoomState
    {
        /// <summary>
        /// The member names build the visual state names ("ZoomInState"), so renaming one breaks
        /// the state switch.
        /// </summary>
        ZoomIn,
        ZoomOut,
    }
}
