/*
 * A DataSet whose parameterless constructor adds one table, FsList, for a file list. The table has
 * an auto-incrementing FsID primary key plus FsType, FsName, FsNameNoFix, FsSize, FsLink and
 * LastUpdate columns, named by the public constants.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace FSManager.Components.Model
{
    [Serializable]
    public class FsEntity : DataSet
    {
        public const string DefaultTableName = "FsList";
        public const string FsID = "FsID";
        public const string FsType = "FsType";
        public const string FsName = "FsName";
        public const string FsNameNoFix = "FsNameNoFix";
        public const string FsSize = "FsSize";
        public const string FsLink = "FsLink";
        public const string LastUpdate = "LastUpdate";

        /// <summary>
        /// Used when deserializing. It does not call BuildDataTables, so the tables come from the
        /// serialized data.
        /// </summary>
        public FsEntity(SerializationInfo info, StreamingContext context): base(info, context)
        {
            
        }

        public FsEntity() 
        {
            BuildDataTables();
        }

        private void BuildDataTables() 
        {
             
            DataTable dt=new DataTable(DefaultTableName);
            DataColumnCollection dcs=dt.Columns;
            

            DataColumn dc_fsid = new DataColumn();
            // With no type set, turning on AutoIncrement makes this an Int32 column counting 0, 1,
            // 2 by default.
            dc_fsid.AutoIncrement =true;
            dc_fsid.AllowDBNull =false;
            dc_fsid.ColumnName = FsID;
            
            dcs.Add(dc_fsid);
            
            dcs.Add(FsType,typeof(string));
            dcs.Add(FsName, typeof(string));
            dcs.Add(FsNameNoFix, typeof(string));
            // This is an int column, so sizes above 2,147,483,647 bytes don't fit.
            dcs.Add(FsSize, typeof(int));
            dcs.Add(FsLink, typeof(string));
            dcs.Add(LastUpdate, typeof(DateTime));
            dt.PrimaryKey = new DataColumn[] { dc_fsid };
            Tables.Add(dt);

        }
         
    }
}
