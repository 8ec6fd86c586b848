#pragma warning disable 1591

namespace TorlaTra.Public
{
    /// <summary>
    /// Compares data types by their type name
    /// </summary>
    internal class DataTypeDOComparerType : System.Collections.Generic.IComparer<DataTypeDOType>
    {
        /// <summary>
        /// Neither argument nor its TypeName may be null; the order follows string.CompareTo, which
        /// is culture-sensitive.
        /// </summary>
        int System.Collections.Generic.IComparer<DataTypeDOType>.Compare(DataTypeDOType x, DataTypeDOType y)
        {
            return x.TypeName.CompareTo(y.TypeName);
        }
    }
}

#pragma warning restore 1591
