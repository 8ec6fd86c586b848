/*
 * Names the kinds of metadata listing that can be rendered, from tables and columns to reserved
 * words.
 */
namespace TorlaTra.Utilities
{
    enum RenderingMode
    {
        /// <summary>
        /// Only this member is given a value; the rest count up from zero, so
        /// RenderingReservedWords is 10.
        /// </summary>
        RenderingListOfTables = 0,
        RenderingListOfColumns,
        RenderingListOfIndexes,
        RenderingListOfViews,
        RenderingListOfProcedures,
        RenderingListOfTriggers,
        RenderingDataSourceInfo,
        RenderingDataTypes,
        RenderingMetaDataCollections,
        RenderingRestrictions,
        RenderingReservedWords,
    };
}
