using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// One detected target in an image.
    /// </summary>
    public class Points2D
    {
        /// <summary>
        /// Number of the 3D point this target was used for; 0 when unused.
        /// </summary>
        public int UsedNumber;
        /// <summary>
        /// Number read from the target's code; the user may edit it.
        /// </summary>
        public int RecognizedNumber { get; set; }
        public double Row;
        public double Column;
        public double Residuum;
        public double Angle;
        public double RadiusA;
        public double RadiusB;
        /// <summary>
        /// Overexposed targets blink in the 2D view.
        /// </summary>
        public bool blinks { get; set; }

        public Points2D(Points2DSerialize p)
        {
            UsedNumber = p.UsedNumber;
            RecognizedNumber = p.RecognizedNumber;
            Row = p.Row;
            Column = p.Column;
            Residuum = p.Residuum;
            Angle = p.Angle;
            RadiusA = p.RadiusA;
            RadiusB = p.RadiusB;
            blinks = p.Overexposed;
        }
    }
}
