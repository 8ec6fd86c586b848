/*
 * Builds a grid of data type mappings between a source and a target plug-in, lets the user pick a
 * replacement target type name for each source type, and stores those picks per source/target
 * assembly pair. SetDataMappings must run before ValidateData, because it fills the row array that
 * validation, the lookup dictionary and saving all walk. While building rows it reads earlier user
 * picks from GlobalData.DbManager to prefill them. ValidateData rejects any row left without a
 * target, then exposes the rows keyed by source type name and writes or deletes the stored user
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
	public partial class DataTypeMappingUserControl : RenneLorUserControl
	{
		#region Member Variables
		private const string DefaultText_NewTargetDataType = "";
		/// <summary>
		/// Keys are source types; a null value means the source type has no automatic target type.
		/// </summary>
		private IDictionary<DataTypeDOType, DataTypeDOType> sourceToTargetTypeNameMap;
		private List<DataTypeDOType> availableTargetTypeNames;
		private PlugInInterface source;
		private PlugInInterface target;
		/// <summary>
		/// One grid row per key of the map, in the map's enumeration order.
		/// </summary>
		private DataTypeMappingDOType[] dataTypeMappingDOs;
		/// <summary>
		/// Sorted names offered as choices in the new target type column.
		/// </summary>
		private List<string> typeNames;
		private IDictionary<string, DataTypeMappingDOType> sourceTypeNameToDataTypeMappingDO;
		#endregion Member Variables
		
		#region Properties
		/// <summary>
		/// Null until ValidateData first succeeds, then rebuilt on each success.
		/// </summary>
		internal IDictionary<string, DataTypeMappingDOType> SourceTypeNameToDataTypeMappingDO
		{
			get { return sourceTypeNameToDataTypeMappingDO; }
		}
		#endregion Properties
		
		#region Constructors
		public DataTypeMappingUserControl()
		{
			InitializeComponent();
		}
		#endregion Constructors
		
		#region Methods - Public
        internal void SetDataMappings(IDictionary<DataTypeDOType, DataTypeDOType> sourceToTargetTypeNameMap,
                                      List<DataTypeDOType> availableTargetTypeNames,
                                      PlugInInterface source,
                                      PlugInInterface target)
		{
            this.sourceToTargetTypeNameMap = sourceToTargetTypeNameMap;
            this.availableTargetTypeNames = availableTargetTypeNames;
            this.source = source;
            this.target = target;
            this.typeNames = new List<string>(availableTargetTypeNames.Count);
            foreach (DataTypeDOType availableTargetTypeName in availableTargetTypeNames)
            {
                this.typeNames.Add(availableTargetTypeName.TypeName);
            }
            typeNames.Sort();

            dgvDataTypeMapping.ItemsSource = null;    //  needed to refresh display

            ICollection<DataTypeDOType> keys = sourceToTargetTypeNameMap.Keys;
            IEnumerator<DataTypeDOType> dtDOenumerator = keys.GetEnumerator();
            // Looked up once for the whole loop; the two assembly GUIDs plus the source type name
            // identify a stored user mapping.
            PlugInDOType sourcePlugInDO = GlobalData.FindPlugInDO(source);
            PlugInDOType targetPlugInDO = GlobalData.FindPlugInDO(target);
            this.dataTypeMappingDOs = new DataTypeMappingDOType[keys.Count];
            int idx = 0;
            string sourceTypeName, sourceDataType, targetTypeName, targetDataType;
            DataTypeDOType targetDataTypeDO;
            while (dtDOenumerator.MoveNext())
            {
                DataTypeDOType sourceDataTypeDO = dtDOenumerator.Current;
                targetDataTypeDO = sourceToTargetTypeNameMap[sourceDataTypeDO];
                sourceTypeName = sourceDataTypeDO.TypeName;
                sourceDataType = sourceDataTypeDO.DataType;
                // Reset on each pass so a row with a null target gets null target fields instead
                // of the previous row's values.
                targetTypeName = null;
                targetDataType = null;
                if (targetDataTypeDO != null)
                {
                    targetTypeName = targetDataTypeDO.TypeName;
                    targetDataType = targetDataTypeDO.DataType;
                }
                DataTypeMappingDOType dtmDO = new DataTypeMappingDOType();
                this.dataTypeMappingDOs[idx++] = dtmDO;
                dtmDO.SourceTypeName = sourceTypeName;
                dtmDO.SourceDataType = sourceDataType;
                dtmDO.TargetTypeName = targetTypeName;
                dtmDO.TargetDataType = targetDataType;
                // Empty means no user pick; SaveUserDefinedMappings deletes the stored record for
                // such rows.
                dtmDO.NewTargetTypeName = string.Empty;
                dtmDO.TargetDataSize = string.Empty;

                UserDataTypeMappingsDOType udtmDO = new UserDataTypeMappingsDOType();
                udtmDO.SourceAssemblyGuid = sourcePlugInDO.AssemblyGUID;
                udtmDO.TargetAssemblyGuid = targetPlugInDO.AssemblyGUID;
                udtmDO.SourceTypeName = sourceTypeName;

                // A stored pick for this source type overrides the empty defaults, so the grid
                // reopens with the user's earlier choice and size.
                UserDataTypeMappingsDOType mapping =
                    GlobalData.DbManager.GetUserDefinedMappingForSourceTypeName(udtmDO);
                if (mapping != null)
                {
                    dtmDO.NewTargetTypeName = mapping.TargetTypeName;
                    dtmDO.TargetDataSize = mapping.TargetDataSize;
                }
            }

            // The column's choices are set before the rows so each row's combo box can show its
            // name, then Refresh redraws the grid.
            this.dgvColNewTargetTypeName.ItemsSource = typeNames;
            this.dgvDataTypeMapping.ItemsSource = this.dataTypeMappingDOs;
		    this.dgvDataTypeMapping.Items.Refresh();
        }

	    public override ErrorType ValidateData()
        {
            // On failure the dictionary and database are left untouched, so a dictionary from an
            // earlier successful call stays in place.
            ErrorType errorType = ValidateDataTypeMappings();
            if (errorType != null)
            {
                return errorType;
            }

            sourceTypeNameToDataTypeMappingDO = new Dictionary<string, DataTypeMappingDOType>();
            foreach (DataTypeMappingDOType dtmDO in this.dataTypeMappingDOs)
            {
                // Add throws if two rows share a source type name.
                sourceTypeNameToDataTypeMappingDO.Add(dtmDO.SourceTypeName, dtmDO);
            }

            // Saving runs only after every row has passed validation.
            SaveUserDefinedMappings();

            return null;
        }
        #endregion Methods - Public
		
		#region Methods - Private
		private ErrorType ValidateDataTypeMappings()
        {
            ErrorType errorType = null;
            foreach (DataTypeMappingDOType dtmDO in this.dataTypeMappingDOs)
            {
                // A row fails only when it has no automatic target data type, its source has a
                // data type, and the user picked nothing; for example DataType "decimal" with a
                // null target and an empty pick fails, while a source with an empty DataType
                // passes.
                if (string.IsNullOrEmpty(dtmDO.TargetDataType) &&
                    !string.IsNullOrEmpty(dtmDO.SourceDataType) &&
                    string.IsNullOrEmpty(dtmDO.NewTargetTypeName))
                {
                    errorType = new ErrorType("Each source data type must be mapped to a target data type");
                    break;
                }
            }
            return errorType;
        }

        private void SaveUserDefinedMappings()
        {
            foreach (DataTypeMappingDOType dtmDO in this.dataTypeMappingDOs)
            {
                // An empty pick removes any stored mapping for this source type.
                if (string.IsNullOrEmpty(dtmDO.NewTargetTypeName))
                {
                    DeleteUserDefinedMapping(dtmDO);
                }
                else if (dtmDO.NewTargetTypeName.Equals(dtmDO.TargetTypeName) &&
                         string.IsNullOrEmpty(dtmDO.TargetDataSize.Trim()))
                {
                    DeleteUserDefinedMapping(dtmDO);
                }
                else
                {
                    SaveUserDefinedMapping(dtmDO);
                }
            }
        }

        /// <summary>
        /// Only the key fields are set: both assembly GUIDs and the source type name.
        /// </summary>
        private void DeleteUserDefinedMapping(DataTypeMappingDOType dtmDO)
        {
            UserDataTypeMappingsDOType udtmDO = new UserDataTypeMappingsDOType();
            PlugInDOType sourcePlugInDO = GlobalData.FindPlugInDO(source);
            PlugInDOType targetPlugInDO = GlobalData.FindPlugInDO(target);
            udtmDO.SourceAssemblyGuid = sourcePlugInDO.AssemblyGUID;
            udtmDO.TargetAssemblyGuid = targetPlugInDO.AssemblyGUID;
            udtmDO.SourceTypeName = dtmDO.SourceTypeName;
            GlobalData.DbManager.DeleteUserDefinedMapping(udtmDO);
        }

        /// <summary>
        /// The user's pick is stored as the target type name, together with the source data type
        /// and the entered size.
        /// </summary>
        private void SaveUserDefinedMapping(DataTypeMappingDOType dtmDO)
        {
            UserDataTypeMappingsDOType udtmDO = new UserDataTypeMappingsDOType();
            PlugInDOType sourcePlugInDO = GlobalData.FindPlugInDO(source);
            PlugInDOType targetPlugInDO = GlobalData.FindPlugInDO(target);
            udtmDO.SourceAssemblyGuid = sourcePlugInDO.AssemblyGUID;
            udtmDO.TargetAssemblyGuid = targetPlugInDO.AssemblyGUID;
            udtmDO.SourceTypeName = dtmDO.SourceTypeName;
            udtmDO.SourceDataType = dtmDO.SourceDataType;
            udtmDO.TargetTypeName = dtmDO.NewTargetTypeName;
            udtmDO.TargetDataSize = dtmDO.TargetDataSize;

            GlobalData.DbManager.SaveUserDefinedMapping(udtmDO);
        }
        #endregion Methods - Private
    }
}
