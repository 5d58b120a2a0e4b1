namespace SharedDataStructures
{
    /// <summary>
    /// One image observation of a PointThreeD: its position in the image.
    /// </summary>
    public class Point2D : IDeepCopyTo<Point2D>
    {
        /// <summary>
        /// Image row in pixel.
        /// </summary>
        public double Row;
        /// <summary>
        /// Image column in pixel.
        /// </summary>
        public double Column;

        public void DeepCopyTo(Point2D e)
        {
            e.Row = Row;
            e.Column = Column;
        }
    }
}
