/*
 * Declares an upgrade-kind enumeration and a shared static string-to-integer lookup.
 */
using System.Collections.Generic;

namespace TaliskerGui {
    public enum Upgrade { Interface, Head, Verdi, Harmonics, Seed, FPGA };
}

internal class NameIndex {
    internal static Dictionary<string, int> Entries;
}
