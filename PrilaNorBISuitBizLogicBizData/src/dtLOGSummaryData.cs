/*
 * Maps one row of the LOG.SummaryData table to a record object keyed by OperationDay, with three
 * integer counts. Each value setter raises that column's change flag, and each flag setter marks
 * the whole record as changed. GetQuerySet reads those flags, so insert and update queries carry
 * only columns assigned since the last Clean. Values come in from a Hashtable through
 * InitiateByHashtable, which also decides IsNewRecord from whether a key is present, or from a
 * DataRow through InitiateByDataRow. New clears the record and gives it a fresh GUID key before
 * the caller fills the counts.
 */
using System;
using System.Collections;
using System.Data;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	public class dtLOGSummaryData : dtBase
	{

		public const string CurSysSchemanName = "LOG";
		public const string CurSysTableName = "SummaryData";

		public const string colOperationDay = "OperationDay";
		public const string colExecCaseQty = "ExecCaseQty";
		public const string colExecTaskQty = "ExecTaskQty";
		public const string colFetchDataVolune = "FetchDataVolune";

		private string _OperationDay = string.Empty;
		private bool _isChangedOnOperationDay = false;
		private int _ExecCaseQty;
		private bool _isChangedOnExecCaseQty = false;
		private int _ExecTaskQty;
		private bool _isChangedOnExecTaskQty = false;
		private int _FetchDataVolune;
		private bool _isChangedOnFetchDataVolune = false;

		/// <summary>
		/// OperationDay is registered as the key field and is also the value GetCurrentID returns.
		/// </summary>
		public dtLOGSummaryData(typLoginUserInfo userInfo) :base(userInfo)
		{
			mSchemaName = CurSysSchemanName;
			mTableName = CurSysTableName;
			mTableKeyField = colOperationDay;
		}


		public string mOperationDay
		{
			get { return _OperationDay;}
			set
			{
				_OperationDay = value;
				isChangedOnOperationDay = true;
			}
		}

		/// <summary>
		/// The setter sets IsCurRecordChanged to true even when the flag is being cleared, so
		/// clearing one flag never clears the record-level flag; only the last step of Clean does
		/// that.
		/// </summary>
		public bool isChangedOnOperationDay
		{
			get { return _isChangedOnOperationDay; }
			set
			{
				_isChangedOnOperationDay = value;
				IsCurRecordChanged = true;
			}
		}
		
		public int mExecCaseQty
		{
			get { return _ExecCaseQty;}
			set
			{
				_ExecCaseQty = value;
				isChangedOnExecCaseQty = true;
			}
		}

		public bool isChangedOnExecCaseQty
		{
			get { return _isChangedOnExecCaseQty; }
			set
			{
				_isChangedOnExecCaseQty = value;
				IsCurRecordChanged = true;
			}
		}
		
		public int mExecTaskQty
		{
			get { return _ExecTaskQty;}
			set
			{
				_ExecTaskQty = value;
				isChangedOnExecTaskQty = true;
			}
		}

		public bool isChangedOnExecTaskQty
		{
			get { return _isChangedOnExecTaskQty; }
			set
			{
				_isChangedOnExecTaskQty = value;
				IsCurRecordChanged = true;
			}
		}
		
		public int mFetchDataVolune
		{
			get { return _FetchDataVolune;}
			set
			{
				_FetchDataVolune = value;
				isChangedOnFetchDataVolune = true;
			}
		}

		public bool isChangedOnFetchDataVolune
		{
			get { return _isChangedOnFetchDataVolune; }
			set
			{
				_isChangedOnFetchDataVolune = value;
				IsCurRecordChanged = true;
			}
		}

		public override String GetCurrentID()
		{
			return mOperationDay ;
		}
				
		/// <summary>
		/// The order matters. Clean wipes the values and flags left after base.New, then the GUID
		/// is assigned through the setter, which leaves OperationDay flagged so an insert query
		/// includes the key column.
		/// </summary>
		public override bool New()
		{
			bool bRet = base.New();
			Clean();
			mOperationDay = GetNewGUID();
			IsNewRecord = true;
			return bRet;
		}
		
		/// <summary>
		/// Each value is reset through its setter, which raises its flag, so the flag is cleared
		/// right after it.
		/// </summary>
		public override bool Clean()
		{
			bool bRet = base.Clean();
			
			mOperationDay = string.Empty;
			isChangedOnOperationDay = false;
			mExecCaseQty = 0;
			isChangedOnExecCaseQty = false;
			mExecTaskQty = 0;
			isChangedOnExecTaskQty = false;
			mFetchDataVolune = 0;
			isChangedOnFetchDataVolune = false;
			// This reset is needed because every flag setter above, including the ones given
			// false, set IsCurRecordChanged to true.
			IsCurRecordChanged = false;
			return bRet;
		}


		/// <summary>
		/// Only the key is checked; the counts may be zero. Each failure appends one line, ending
		/// in a newline, to whatever base.Validate returned.
		/// </summary>
		public override string Validate()
		{
			string strRet = base.Validate();
			if (string.IsNullOrEmpty(mOperationDay))
			{
				strRet += "OperationDay can't be empty." + Environment.NewLine;
			}
			return strRet;
		}
		
		public override bool NeedToControlSynchLock()
		{
			return false;
		}

		public override bool IsTreeStructure()
		{
			return false;
		}

		public override bool InitiateByHashtable(Hashtable htRow, enuQueryOperate opr, bool createNewID)
		{
			if (htRow == null)
            {
				throw new Exception("Invalid data raw.");
            }

			// A delete loads only OperationDay. The counts keep their current values.
			if (opr != enuQueryOperate.enuDelete)
			{
				if (htRow.ContainsKey(colExecCaseQty))
				{
					// A missing, null or empty entry yields 0 and a numeric value converts
					// directly, so "15" gives 15 and "" gives 0. A non-numeric string such as
					// "abc" makes Convert.ToInt32 throw FormatException.
					mExecCaseQty = (htRow[colExecCaseQty] != null && !string.IsNullOrEmpty(htRow[colExecCaseQty].ToString())) ? Convert.ToInt32(htRow[colExecCaseQty]) : 0;
				}
				if (htRow.ContainsKey(colExecTaskQty))
				{
					mExecTaskQty = (htRow[colExecTaskQty] != null && !string.IsNullOrEmpty(htRow[colExecTaskQty].ToString())) ? Convert.ToInt32(htRow[colExecTaskQty]) : 0;
				}
				if (htRow.ContainsKey(colFetchDataVolune))
				{
					mFetchDataVolune = (htRow[colFetchDataVolune] != null && !string.IsNullOrEmpty(htRow[colFetchDataVolune].ToString())) ? Convert.ToInt32(htRow[colFetchDataVolune]) : 0;
				}
			}
			// The key is read even for a delete. If the table has no OperationDay entry, the key
			// already held is kept.
			if (htRow.ContainsKey(colOperationDay))
			{
				mOperationDay = htRow[colOperationDay] != null ? htRow[colOperationDay].ToString() : string.Empty;
			}
			// An empty key means the row is treated as new and receives a GUID. For example,
			// OperationDay = "" gives a fresh GUID and IsNewRecord = true, while a non-empty value
			// gives IsNewRecord = false.
			if (string.IsNullOrEmpty(mOperationDay))
			{
				mOperationDay = GetNewGUID();
				IsNewRecord = true;
			}
			else
			{
				IsNewRecord = false;
			}
			return true;
		}
		
		public override bool InitiateByDataRow(DataRow dr)
		{
			if (dr == null)
			{
				throw new Exception("Invalid data raw.");
			}
			
			
			// All four columns must exist in the row's table, or the DataRow indexer throws
			// ArgumentException. DBNull becomes "" or 0. Every assignment passes through a setter,
			// so all four change flags end up true. IsNewRecord is not touched.
			mOperationDay = (dr[colOperationDay] != DBNull.Value) ? dr[colOperationDay].ToString() : string.Empty ;
			mExecCaseQty = (dr[colExecCaseQty] != DBNull.Value) ? Convert.ToInt32(dr[colExecCaseQty]) : 0 ;
			mExecTaskQty = (dr[colExecTaskQty] != DBNull.Value) ? Convert.ToInt32(dr[colExecTaskQty]) : 0 ;
			mFetchDataVolune = (dr[colFetchDataVolune] != DBNull.Value) ? Convert.ToInt32(dr[colFetchDataVolune]) : 0 ;
			return true;
		}
		
		/// <summary>
		/// Delete and select are built by the base class. Insert and update are built here from the
		/// change flags.
		/// </summary>
		public override clsQuery GetQuerySet(enuQueryOperate operate)
		{
			clsQuery objQuery = null;
			switch (operate)
			{
				case enuQueryOperate.enuDelete:
				case enuQueryOperate.enuSelect:
					objQuery = base.GetQuerySet(operate);
					break;
				case enuQueryOperate.enuInsert:
				case enuQueryOperate.enuUpdate:
					objQuery = new clsQuery(operate);
					objQuery.mTableSet.AddTblItem(new clsTblItem(mSchemaName, mTableName));
					// Only flagged columns are added. After InitiateByDataRow every column is
					// flagged; after New followed by setting a single count, only OperationDay and
					// that count are sent.
					if (isChangedOnOperationDay)
					{
						objQuery.mUpdateSet.AddItem(colOperationDay, mOperationDay);
					}
					if (isChangedOnExecCaseQty)
					{
						objQuery.mUpdateSet.AddItem(colExecCaseQty, mExecCaseQty);
					}
					if (isChangedOnExecTaskQty)
					{
						objQuery.mUpdateSet.AddItem(colExecTaskQty, mExecTaskQty);
					}
					if (isChangedOnFetchDataVolune)
					{
						objQuery.mUpdateSet.AddItem(colFetchDataVolune, mFetchDataVolune);
					}
					break;
				// Any other operation returns null.
				default:
					break;
			}
			return objQuery;
		}

		/// <summary>
		/// dataItem must be a dtLOGSummaryData, because the as cast gives null otherwise and the
		/// next member access throws NullReferenceException. The counts are copied through their
		/// setters, so each one is flagged as changed.
		/// </summary>
		public override void InitDataBy(dtBase dataItem)
		{
			base.InitDataBy(dataItem);
			dtLOGSummaryData conv = dataItem as dtLOGSummaryData;
			mExecCaseQty = conv.mExecCaseQty;
			mExecTaskQty = conv.mExecTaskQty;
			mFetchDataVolune = conv.mFetchDataVolune;
		}
			
	}
}
