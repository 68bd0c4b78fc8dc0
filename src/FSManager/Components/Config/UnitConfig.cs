/*
 * Byte counts of a megabyte (1024²) and a gigabyte (1024³), as doubles.
 */
namespace FSManager.Components.Config
{
    public class UnitConfig
    {
        public const double Unit_M=1048576.0;
        public const double Unit_G=1073741824.0;
    }
}
