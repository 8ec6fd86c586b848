using System;

namespace TorlaTra.DataObjects
{
  /// <summary>
  /// One user-defined mapping of a column type from a source assembly to a target one, identified
  /// by the two assembly guids.
  /// </summary>
  class UserDataTypeMappingsDOType
  {
    #region Public Properties

    /// <summary>
    /// Guid to identification source assembly
    /// </summary>
    public string SourceAssemblyGuid { get; set; }
    /// <summary>
    /// Guid to identification target assembly
    /// </summary>
    public string TargetAssemblyGuid { get; set; }
    /// <summary>
    /// Column type name of source assembly.
    /// </summary>
    public string SourceTypeName { get; set; }
    /// <summary>
    /// Column data type name of source assembly.
    /// </summary>
    public string SourceDataType { get; set; }
    /// <summary>
    /// Column type name of target assembly.
    /// </summary>
    public string TargetTypeName { get; set; }
    /// <summary>
    /// Column data size name of target assembly.
    /// </summary>
    public string TargetDataSize { get; set; }

    #endregion Public Properties
  }
}
