/*
 * Plugin contract that turns numbered points and an integer scale into nested lists of string,
 * int, int, double, double tuples.
 */
using System;
using System.Collections.Generic;

namespace SharedDataStructures
{
    public interface IVDI : IPlugin
    {

        bool IsAvailable { get; }
        List<List<Tuple<string, int, int, double, double>>> ComputeVDI(List<INumberedPoint> pts, int adjustScale);
    }
}
