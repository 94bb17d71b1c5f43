/*
 * Maps one row of the LOG.TaskCategoryData table to a record object. It holds OperationDay text,
 * an integer InvokedQty and a TaskCategory, and TaskCategory is the registered key. Value setters
 * raise per-column change flags, and flag setters mark the record as changed. GetQuerySet uses
 * these flags to send only assigned columns on insert or update. InitiateByHashtable and
 * InitiateByDataRow load the fields, and the hashtable path assigns a GUID to TaskCategory and
 * sets IsNewRecord when no category is given.
 */
using System;
using System.Collections;
using System.Data;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	public class dtLOGTaskCategoryData : dtBase
	{

		public const string CurSysSchemanName = "LOG";
		public const string CurSysTableName = "TaskCategoryData";

		public const string colOperationDay = "OperationDay";
		public const string colInvokedQty = "InvokedQty";
		public const string colTaskCategory = "TaskCategory";

		private string _OperationDay = string.Empty;
		private bool _isChangedOnOperationDay = false;
		private int _InvokedQty;
		private bool _isChangedOnInvokedQty = false;
		private string _TaskCategory = string.Empty;
		private bool _isChangedOnTaskCategory = false;

		/// <summary>
		/// TaskCategory, not OperationDay, is the key field here, and GetCurrentID returns it.
		/// </summary>
		public dtLOGTaskCategoryData(typLoginUserInfo userInfo) :base(userInfo)
		{
			mSchemaName = CurSysSchemanName;
			mTableName = CurSysTableName;
			mTableKeyField = colTaskCategory;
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

		public bool isChangedOnOperationDay
		{
			get { return _isChangedOnOperationDay; }
			set
			{
				_isChangedOnOperationDay = value;
				IsCurRecordChanged = true;
			}
		}
		
		public int mInvokedQty
		{
			get { return _InvokedQty;}
			set
			{
				_InvokedQty = value;
				isChangedOnInvokedQty = true;
			}
		}

		/// <summary>
		/// Any assignment, false included, sets IsCurRecordChanged to true, so only the last line
		/// of Clean can reset the record flag.
		/// </summary>
		public bool isChangedOnInvokedQty
		{
			get { return _isChangedOnInvokedQty; }
			set
			{
				_isChangedOnInvokedQty = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mTaskCategory
		{
			get { return _TaskCategory;}
			set
			{
				_TaskCategory = value;
				isChangedOnTaskCategory = true;
			}
		}

		public bool isChangedOnTaskCategory
		{
			get { return _isChangedOnTaskCategory; }
			set
			{
				_isChangedOnTaskCategory = value;
				IsCurRecordChanged = true;
			}
		}

		public override String GetCurrentID()
		{
			return mTaskCategory ;
		}
				
		/// <summary>
		/// After Clean, TaskCategory receives a GUID through its setter. That flags the column so
		/// an insert includes it, while OperationDay stays empty and unflagged until the caller
		/// sets it.
		/// </summary>
		public override bool New()
		{
			bool bRet = base.New();
			Clean();
			mTaskCategory = GetNewGUID();
			IsNewRecord = true;
			return bRet;
		}
		
		/// <summary>
		/// Each value is reset through its setter, which raises its flag, so the flag is cleared on
		/// the next line. The final reset undoes the record-level flag those setters raised.
		/// </summary>
		public override bool Clean()
		{
			bool bRet = base.Clean();
			
			mOperationDay = string.Empty;
			isChangedOnOperationDay = false;
			mInvokedQty = 0;
			isChangedOnInvokedQty = false;
			mTaskCategory = string.Empty;
			isChangedOnTaskCategory = false;
			IsCurRecordChanged = false;
			return bRet;
		}


		/// <summary>
		/// Both OperationDay and TaskCategory must be non-empty, and each one missing adds its own
		/// line. For a record fresh from New, only the OperationDay message appears until that
		/// field is set.
		/// </summary>
		public override string Validate()
		{
			string strRet = base.Validate();
			if (string.IsNullOrEmpty(mOperationDay))
			{
				strRet += "OperationDay can't be empty." + Environment.NewLine;
			}
			if (string.IsNullOrEmpty(mTaskCategory))
			{
				strRet += "TaskCategory can't be empty." + Environment.NewLine;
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

			// A delete reads only TaskCategory. OperationDay and the count keep their prior
			// values.
			if (opr != enuQueryOperate.enuDelete)
			{
				if (htRow.ContainsKey(colOperationDay))
				{
					mOperationDay = htRow[colOperationDay] != null ? htRow[colOperationDay].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colInvokedQty))
				{
					// A null or empty entry gives 0, so "7" gives 7 and "" gives 0. A non-numeric
					// string makes Convert.ToInt32 throw FormatException.
					mInvokedQty = (htRow[colInvokedQty] != null && !string.IsNullOrEmpty(htRow[colInvokedQty].ToString())) ? Convert.ToInt32(htRow[colInvokedQty]) : 0;
				}
			}
			// The key is read for deletes too. If the table lacks TaskCategory, the current key is
			// kept.
			if (htRow.ContainsKey(colTaskCategory))
			{
				mTaskCategory = htRow[colTaskCategory] != null ? htRow[colTaskCategory].ToString() : string.Empty;
			}
			// An empty category after loading triggers a GUID and IsNewRecord = true. A non-empty
			// category, such as one passed in the table, gives IsNewRecord = false.
			if (string.IsNullOrEmpty(mTaskCategory))
			{
				mTaskCategory = GetNewGUID();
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
			
			
			// All three columns must exist in the row's table, or the indexer throws
			// ArgumentException. DBNull maps to "" or 0, every change flag ends up true, and
			// IsNewRecord is not changed.
			mOperationDay = (dr[colOperationDay] != DBNull.Value) ? dr[colOperationDay].ToString() : string.Empty ;
			mInvokedQty = (dr[colInvokedQty] != DBNull.Value) ? Convert.ToInt32(dr[colInvokedQty]) : 0 ;
			mTaskCategory = (dr[colTaskCategory] != DBNull.Value) ? dr[colTaskCategory].ToString() : string.Empty ;
			return true;
		}
		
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
					// Only flagged columns go into the update set. A record loaded from a DataRow
					// sends all three, and one fresh from New sends just TaskCategory plus
					// whatever was assigned since.
					if (isChangedOnOperationDay)
					{
						objQuery.mUpdateSet.AddItem(colOperationDay, mOperationDay);
					}
					if (isChangedOnInvokedQty)
					{
						objQuery.mUpdateSet.AddItem(colInvokedQty, mInvokedQty);
					}
					if (isChangedOnTaskCategory)
					{
						objQuery.mUpdateSet.AddItem(colTaskCategory, mTaskCategory);
					}
					break;
				// Operations other than select, delete, insert and update return null.
				default:
					break;
			}
			return objQuery;
		}

		/// <summary>
		/// dataItem must be a dtLOGTaskCategoryData, or the as cast yields null and the copy throws
		/// NullReferenceException. OperationDay and InvokedQty are copied through their setters and
		/// so become flagged.
		/// </summary>
		public override void InitDataBy(dtBase dataItem)
		{
			base.InitDataBy(dataItem);
			dtLOGTaskCategoryData conv = dataItem as dtLOGTaskCategoryData;
			mOperationDay = conv.mOperationDay;
			mInvokedQty = conv.mInvokedQty;
		}
			
	}
}
