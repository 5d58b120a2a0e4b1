using System.Collections.Generic;

namespace SharedDataStructures
{
    /// <summary>
    /// Points to adjust, each with its per-image observations.
    /// </summary>
    public class Pt3DList : List<PointThreeD>
    {
    }
}
