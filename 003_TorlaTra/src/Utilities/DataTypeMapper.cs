/*
 * Chooses a target data type for each source data type. DoAutoMapping calls MapDataType once per
 * source entry and stores each pair in a dictionary keyed by the source entry. MapDataType looks
 * for a case-insensitive type name match, or else the best row with the same DataType,
 * create-parameter presence, fixed length and enough size. If none passes, MapDataType2 picks the
 * largest same-DataType target, and the pair may still hold null.
 */
using System;
using System.Collections.Generic;
using Public = TorlaTra.Public;

namespace TorlaTra.Utilities
{
    class DataTypeMapper
    {
        private Public.PlugInInterface source;
        private Public.PlugInInterface target;
        internal DataTypeMapper(Public.PlugInInterface source,
            Public.PlugInInterface target)
        {
            this.source = source;
            this.target = target;
        }
        internal IDictionary<Public.DataTypeDOType, Public.DataTypeDOType>
            DoAutoMapping(List<Public.DataTypeDOType> sourceDataTypes,
                List<Public.DataTypeDOType> targetDataTypes)
        {
            IDictionary<Public.DataTypeDOType, Public.DataTypeDOType> results =
                new Dictionary<Public.DataTypeDOType, Public.DataTypeDOType>();
            Public.DataTypeDOType targetDataType;
            foreach (Public.DataTypeDOType rowSource in sourceDataTypes)
            {
                targetDataType = MapDataType(rowSource, targetDataTypes);
                // Add throws if a source entry equal to one already added appears again, so the
                // source list must hold distinct entries.
                results.Add(rowSource, targetDataType);
            }
            return results;
        }
        private Public.DataTypeDOType MapDataType(Public.DataTypeDOType srcDataTypeRow,
                List<Public.DataTypeDOType> targetDataTypes)
        {
            string srcTypeName             = srcDataTypeRow.TypeName;
            string srcDataType             = srcDataTypeRow.DataType;
            long srcColumnSize             = srcDataTypeRow.ColumnSize;
            string srcCreateParameters     = srcDataTypeRow.CreateParameters;
            bool isSrcColumnFixedLength    = srcDataTypeRow.IsFixedLength;

            // Starting at the maximum lets the first sized candidate always set it; later
            // candidates win only when strictly smaller.
            long leastMatchingColumnSize = long.MaxValue;
            Public.DataTypeDOType suitableDataTypeDOType = null;

            string trgTypeName;
            string trgDataType;
            long trgColumnSize;
            string trgCreateParameters;
            bool isTrgColumnFixedLength;

            foreach (Public.DataTypeDOType trgDataTypeRow in targetDataTypes)
            {
                trgTypeName = trgDataTypeRow.TypeName;
                trgDataType = trgDataTypeRow.DataType;
                trgColumnSize = trgDataTypeRow.ColumnSize;
                trgCreateParameters = trgDataTypeRow.CreateParameters;
                isTrgColumnFixedLength = trgDataTypeRow.IsFixedLength;

                // Target rows without a DataType are skipped, even before the name check.
                if (trgDataType == null)
                    continue;
                // if type name equals ==> best match, don't bother
                if (srcTypeName.Equals(trgTypeName, 
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    suitableDataTypeDOType = trgDataTypeRow;
                    break;
                }
                // DataType is compared ordinally and case-sensitively, unlike the type name above.
                if (! trgDataType.Equals(srcDataType)) // not a match...
                    continue;
                // Rejects a row when exactly one side has non-empty create parameters; both empty
                // or both non-empty pass.
                if  ((srcCreateParameters != null && srcCreateParameters.Length > 0 &&
                      (trgCreateParameters == null || trgCreateParameters.Length == 0)) ||
                     (trgCreateParameters != null && trgCreateParameters.Length > 0 &&
                      (srcCreateParameters == null || srcCreateParameters.Length == 0)))
                    continue;
                // A target smaller than the source is rejected only when both sizes are positive;
                // a zero or negative size on either side counts as unknown.
                if ( trgColumnSize > 0 && srcColumnSize > 0 && 
                    trgColumnSize < srcColumnSize)
                        continue;
                if (! isSrcColumnFixedLength.Equals(isTrgColumnFixedLength))
                    continue;
                // With both sizes known, the smallest fitting target is kept: for source size 50
                // and candidates 255 then 100, leastMatchingColumnSize goes 255 then 100, and the
                // 100 row wins. Otherwise the row is taken outright below, replacing any earlier
                // pick, and later rows can still replace it.
                if (trgColumnSize > 0 && srcColumnSize > 0)
                {
                    if (leastMatchingColumnSize > trgColumnSize)
                    {
                        leastMatchingColumnSize = trgColumnSize;
                        suitableDataTypeDOType = trgDataTypeRow;
                    }
                    continue;
                }
                // this the match
                suitableDataTypeDOType = trgDataTypeRow;
            }
            // The fallback runs only when no row passed the checks above, and it drops the name,
            // create-parameter, size and fixed-length rules.
            if (suitableDataTypeDOType == null)
                suitableDataTypeDOType = MapDataType2(srcDataType, srcColumnSize, 
                    targetDataTypes);
            return suitableDataTypeDOType;
        }

        private Public.DataTypeDOType MapDataType2(string srcDataType,  
            long srcColumnSize, List<Public.DataTypeDOType> targetDataTypes)
        {
            long srcTrgBiggerMatchedColSize = long.MinValue;
            Public.DataTypeDOType matchedDataType = null;
            string trgTypeName;
            string trgDataType;
            long trgColumnSize;
            foreach (Public.DataTypeDOType dataTypeRowTrg in targetDataTypes)
            {
                trgTypeName = dataTypeRowTrg.TypeName;
                trgDataType = dataTypeRowTrg.DataType;
                trgColumnSize = dataTypeRowTrg.ColumnSize;
                if (trgDataType == null)
                    continue;
                // Strict less-than keeps the first of equal-size rows, and the MinValue start
                // means any same-DataType row is taken; srcColumnSize plays no part.
                if (trgDataType.Equals(srcDataType) && srcTrgBiggerMatchedColSize < trgColumnSize)
                {
                    srcTrgBiggerMatchedColSize = trgColumnSize;
                    matchedDataType = dataTypeRowTrg;
                }
            }
            // Null when no target shares the source DataType.
            return matchedDataType;
        }
    }
}
