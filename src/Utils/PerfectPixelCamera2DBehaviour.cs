namespace Utils
{
    // How PerfectPixelCamera2D sizes the camera: keep the base height or the base width.
    public enum PerfectPixelCamera2DBehaviour
    {
        MatchOnHeight,
        MatchOnWidth
    }
}
