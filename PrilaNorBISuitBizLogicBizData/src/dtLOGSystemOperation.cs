/*
 * Maps one row of the LOG.SystemOperation table, keyed by SysLogID, to a record object. It holds
 * one integer Priority and ten text columns covering the operation time, message category and
 * content, function, action, and the related case and task IDs and names. Every value setter
 * raises a per-column change flag, and every flag setter marks the whole record as changed.
 * GetQuerySet reads these flags to put only assigned columns into insert and update queries.
 * InitiateByHashtable and InitiateByDataRow fill the fields from a Hashtable or a DataRow, and the
 * hashtable path also assigns a GUID and sets IsNewRecord when no key is given. New clears every
 * field and issues a fresh SysLogID through the same setters, so the key is flagged for the
 * insert.
 */
using System;
using System.Collections;
using System.Data;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	public class dtLOGSystemOperation : dtBase
	{

		public const string CurSysSchemanName = "LOG";
		public const string CurSysTableName = "SystemOperation";

		public const string colPriority = "Priority";
		public const string colOpsDateTime = "OpsDateTime";
		public const string colMessageCategory = "MessageCategory";
		public const string colSysLogID = "SysLogID";
		public const string colExecCaseID = "ExecCaseID";
		public const string colExecTaskID = "ExecTaskID";
		public const string colFunctionName = "FunctionName";
		public const string colAction = "Action";
		public const string colMessageContent = "MessageContent";
		public const string colExecCaseName = "ExecCaseName";
		public const string colExecTaskName = "ExecTaskName";

		private int _Priority;
		private bool _isChangedOnPriority = false;
		/// <summary>
		/// The operation time is held as text. No date parsing happens in this class, and incoming
		/// values are taken through ToString.
		/// </summary>
		private string _OpsDateTime = string.Empty;
		private bool _isChangedOnOpsDateTime = false;
		private string _MessageCategory = string.Empty;
		private bool _isChangedOnMessageCategory = false;
		private string _SysLogID = string.Empty;
		private bool _isChangedOnSysLogID = false;
		private string _ExecCaseID = string.Empty;
		private bool _isChangedOnExecCaseID = false;
		private string _ExecTaskID = string.Empty;
		private bool _isChangedOnExecTaskID = false;
		private string _FunctionName = string.Empty;
		private bool _isChangedOnFunctionName = false;
		private string _Action = string.Empty;
		private bool _isChangedOnAction = false;
		private string _MessageContent = string.Empty;
		private bool _isChangedOnMessageContent = false;
		private string _ExecCaseName = string.Empty;
		private bool _isChangedOnExecCaseName = false;
		private string _ExecTaskName = string.Empty;
		private bool _isChangedOnExecTaskName = false;

		/// <summary>
		/// SysLogID is registered as the key field, and GetCurrentID returns it.
		/// </summary>
		public dtLOGSystemOperation(typLoginUserInfo userInfo) :base(userInfo)
		{
			mSchemaName = CurSysSchemanName;
			mTableName = CurSysTableName;
			mTableKeyField = colSysLogID;
		}


		/// <summary>
		/// Priority is the only integer column. Loading code turns missing or empty values into 0.
		/// </summary>
		public int mPriority
		{
			get { return _Priority;}
			set
			{
				_Priority = value;
				isChangedOnPriority = true;
			}
		}

		/// <summary>
		/// Assigning either true or false sets IsCurRecordChanged to true. That is why Clean must
		/// reset the record flag as its last step.
		/// </summary>
		public bool isChangedOnPriority
		{
			get { return _isChangedOnPriority; }
			set
			{
				_isChangedOnPriority = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mOpsDateTime
		{
			get { return _OpsDateTime;}
			set
			{
				_OpsDateTime = value;
				isChangedOnOpsDateTime = true;
			}
		}

		public bool isChangedOnOpsDateTime
		{
			get { return _isChangedOnOpsDateTime; }
			set
			{
				_isChangedOnOpsDateTime = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mMessageCategory
		{
			get { return _MessageCategory;}
			set
			{
				_MessageCategory = value;
				isChangedOnMessageCategory = true;
			}
		}

		public bool isChangedOnMessageCategory
		{
			get { return _isChangedOnMessageCategory; }
			set
			{
				_isChangedOnMessageCategory = value;
				IsCurRecordChanged = true;
			}
		}
		
		/// <summary>
		/// SysLogID is the record key. Assigning it flags the column, so GetQuerySet includes it in
		/// insert and update queries.
		/// </summary>
		public string mSysLogID
		{
			get { return _SysLogID;}
			set
			{
				_SysLogID = value;
				isChangedOnSysLogID = true;
			}
		}

		public bool isChangedOnSysLogID
		{
			get { return _isChangedOnSysLogID; }
			set
			{
				_isChangedOnSysLogID = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mExecCaseID
		{
			get { return _ExecCaseID;}
			set
			{
				_ExecCaseID = value;
				isChangedOnExecCaseID = true;
			}
		}

		public bool isChangedOnExecCaseID
		{
			get { return _isChangedOnExecCaseID; }
			set
			{
				_isChangedOnExecCaseID = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mExecTaskID
		{
			get { return _ExecTaskID;}
			set
			{
				_ExecTaskID = value;
				isChangedOnExecTaskID = true;
			}
		}

		public bool isChangedOnExecTaskID
		{
			get { return _isChangedOnExecTaskID; }
			set
			{
				_isChangedOnExecTaskID = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mFunctionName
		{
			get { return _FunctionName;}
			set
			{
				_FunctionName = value;
				isChangedOnFunctionName = true;
			}
		}

		public bool isChangedOnFunctionName
		{
			get { return _isChangedOnFunctionName; }
			set
			{
				_isChangedOnFunctionName = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mAction
		{
			get { return _Action;}
			set
			{
				_Action = value;
				isChangedOnAction = true;
			}
		}

		public bool isChangedOnAction
		{
			get { return _isChangedOnAction; }
			set
			{
				_isChangedOnAction = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mMessageContent
		{
			get { return _MessageContent;}
			set
			{
				_MessageContent = value;
				isChangedOnMessageContent = true;
			}
		}

		public bool isChangedOnMessageContent
		{
			get { return _isChangedOnMessageContent; }
			set
			{
				_isChangedOnMessageContent = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mExecCaseName
		{
			get { return _ExecCaseName;}
			set
			{
				_ExecCaseName = value;
				isChangedOnExecCaseName = true;
			}
		}

		public bool isChangedOnExecCaseName
		{
			get { return _isChangedOnExecCaseName; }
			set
			{
				_isChangedOnExecCaseName = value;
				IsCurRecordChanged = true;
			}
		}
		
		public string mExecTaskName
		{
			get { return _ExecTaskName;}
			set
			{
				_ExecTaskName = value;
				isChangedOnExecTaskName = true;
			}
		}

		public bool isChangedOnExecTaskName
		{
			get { return _isChangedOnExecTaskName; }
			set
			{
				_isChangedOnExecTaskName = value;
				IsCurRecordChanged = true;
			}
		}

		public override String GetCurrentID()
		{
			return mSysLogID ;
		}
				
		/// <summary>
		/// Clean runs after base.New so that values and flags start blank. The GUID is then
		/// assigned through the setter, which leaves only SysLogID flagged for the insert query.
		/// </summary>
		public override bool New()
		{
			bool bRet = base.New();
			Clean();
			mSysLogID = GetNewGUID();
			IsNewRecord = true;
			return bRet;
		}
		
		/// <summary>
		/// Each field is reset through its setter, which raises its flag, so each flag is cleared
		/// on the following line.
		/// </summary>
		public override bool Clean()
		{
			bool bRet = base.Clean();
			
			mPriority = 0;
			isChangedOnPriority = false;
			mOpsDateTime = string.Empty;
			isChangedOnOpsDateTime = false;
			mMessageCategory = string.Empty;
			isChangedOnMessageCategory = false;
			mSysLogID = string.Empty;
			isChangedOnSysLogID = false;
			mExecCaseID = string.Empty;
			isChangedOnExecCaseID = false;
			mExecTaskID = string.Empty;
			isChangedOnExecTaskID = false;
			mFunctionName = string.Empty;
			isChangedOnFunctionName = false;
			mAction = string.Empty;
			isChangedOnAction = false;
			mMessageContent = string.Empty;
			isChangedOnMessageContent = false;
			mExecCaseName = string.Empty;
			isChangedOnExecCaseName = false;
			mExecTaskName = string.Empty;
			isChangedOnExecTaskName = false;
			// Needed because every flag setter called above, including those given false, set
			// IsCurRecordChanged to true.
			IsCurRecordChanged = false;
			return bRet;
		}


		/// <summary>
		/// Only the key is required. Priority 0 and empty text fields all pass. Each failure
		/// appends one newline-terminated message to the base result.
		/// </summary>
		public override string Validate()
		{
			string strRet = base.Validate();
			if (string.IsNullOrEmpty(mSysLogID))
			{
				strRet += "SysLogID can't be empty." + Environment.NewLine;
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

			// For a delete, only SysLogID is read from the table. The other fields keep what
			// they held.
			if (opr != enuQueryOperate.enuDelete)
			{
				if (htRow.ContainsKey(colPriority))
				{
					// A null or empty entry gives 0 and a number converts directly, so "3" gives
					// 3. A non-numeric string makes Convert.ToInt32 throw FormatException.
					mPriority = (htRow[colPriority] != null && !string.IsNullOrEmpty(htRow[colPriority].ToString())) ? Convert.ToInt32(htRow[colPriority]) : 0;
				}
				if (htRow.ContainsKey(colOpsDateTime))
				{
					// A text column missing from the table keeps its current value, and a null
					// entry becomes "". Any other object is stored through ToString, so a DateTime
					// value becomes its text in the current culture's format.
					mOpsDateTime = htRow[colOpsDateTime] != null ? htRow[colOpsDateTime].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colMessageCategory))
				{
					mMessageCategory = htRow[colMessageCategory] != null ? htRow[colMessageCategory].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colExecCaseID))
				{
					mExecCaseID = htRow[colExecCaseID] != null ? htRow[colExecCaseID].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colExecTaskID))
				{
					mExecTaskID = htRow[colExecTaskID] != null ? htRow[colExecTaskID].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colFunctionName))
				{
					mFunctionName = htRow[colFunctionName] != null ? htRow[colFunctionName].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colAction))
				{
					mAction = htRow[colAction] != null ? htRow[colAction].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colMessageContent))
				{
					mMessageContent = htRow[colMessageContent] != null ? htRow[colMessageContent].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colExecCaseName))
				{
					mExecCaseName = htRow[colExecCaseName] != null ? htRow[colExecCaseName].ToString() : string.Empty;
				}
				if (htRow.ContainsKey(colExecTaskName))
				{
					mExecTaskName = htRow[colExecTaskName] != null ? htRow[colExecTaskName].ToString() : string.Empty;
				}
			}
			// The key is read for every operation, including delete. A missing SysLogID entry
			// leaves the current key as it was.
			if (htRow.ContainsKey(colSysLogID))
			{
				mSysLogID = htRow[colSysLogID] != null ? htRow[colSysLogID].ToString() : string.Empty;
			}
			// An empty key after loading marks the record as new and assigns a GUID. A non-empty
			// key marks it as existing. For example, a table with no SysLogID on a blank record
			// gives a new GUID and IsNewRecord = true.
			if (string.IsNullOrEmpty(mSysLogID))
			{
				mSysLogID = GetNewGUID();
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
			
			
			// Every one of the eleven columns must exist in the row's table, or the indexer throws
			// ArgumentException. DBNull becomes 0 or "". Since each assignment uses a setter, all
			// change flags end up true and IsNewRecord is left as it was.
			mPriority = (dr[colPriority] != DBNull.Value) ? Convert.ToInt32(dr[colPriority]) : 0 ;
			mOpsDateTime = (dr[colOpsDateTime] != DBNull.Value) ? dr[colOpsDateTime].ToString() : string.Empty ;
			mMessageCategory = (dr[colMessageCategory] != DBNull.Value) ? dr[colMessageCategory].ToString() : string.Empty ;
			mSysLogID = (dr[colSysLogID] != DBNull.Value) ? dr[colSysLogID].ToString() : string.Empty ;
			mExecCaseID = (dr[colExecCaseID] != DBNull.Value) ? dr[colExecCaseID].ToString() : string.Empty ;
			mExecTaskID = (dr[colExecTaskID] != DBNull.Value) ? dr[colExecTaskID].ToString() : string.Empty ;
			mFunctionName = (dr[colFunctionName] != DBNull.Value) ? dr[colFunctionName].ToString() : string.Empty ;
			mAction = (dr[colAction] != DBNull.Value) ? dr[colAction].ToString() : string.Empty ;
			mMessageContent = (dr[colMessageContent] != DBNull.Value) ? dr[colMessageContent].ToString() : string.Empty ;
			mExecCaseName = (dr[colExecCaseName] != DBNull.Value) ? dr[colExecCaseName].ToString() : string.Empty ;
			mExecTaskName = (dr[colExecTaskName] != DBNull.Value) ? dr[colExecTaskName].ToString() : string.Empty ;
			return true;
		}
		
		/// <summary>
		/// Select and delete come from the base class. Insert and update are built from the change
		/// flags, one update-set item per flagged column.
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
					// The checks follow the column order of the constant list. Unflagged columns
					// are left out of the query entirely rather than sent as defaults.
					if (isChangedOnPriority)
					{
						objQuery.mUpdateSet.AddItem(colPriority, mPriority);
					}
					if (isChangedOnOpsDateTime)
					{
						objQuery.mUpdateSet.AddItem(colOpsDateTime, mOpsDateTime);
					}
					if (isChangedOnMessageCategory)
					{
						objQuery.mUpdateSet.AddItem(colMessageCategory, mMessageCategory);
					}
					// The key is included only when flagged, as it is after New,
					// InitiateByHashtable or InitiateByDataRow assigned it.
					if (isChangedOnSysLogID)
					{
						objQuery.mUpdateSet.AddItem(colSysLogID, mSysLogID);
					}
					if (isChangedOnExecCaseID)
					{
						objQuery.mUpdateSet.AddItem(colExecCaseID, mExecCaseID);
					}
					if (isChangedOnExecTaskID)
					{
						objQuery.mUpdateSet.AddItem(colExecTaskID, mExecTaskID);
					}
					if (isChangedOnFunctionName)
					{
						objQuery.mUpdateSet.AddItem(colFunctionName, mFunctionName);
					}
					if (isChangedOnAction)
					{
						objQuery.mUpdateSet.AddItem(colAction, mAction);
					}
					if (isChangedOnMessageContent)
					{
						objQuery.mUpdateSet.AddItem(colMessageContent, mMessageContent);
					}
					if (isChangedOnExecCaseName)
					{
						objQuery.mUpdateSet.AddItem(colExecCaseName, mExecCaseName);
					}
					if (isChangedOnExecTaskName)
					{
						objQuery.mUpdateSet.AddItem(colExecTaskName, mExecTaskName);
					}
					break;
				// Operations other than the four handled cases return null.
				default:
					break;
			}
			return objQuery;
		}

		/// <summary>
		/// dataItem must be a dtLOGSystemOperation, because otherwise the as cast yields null and
		/// the first copy throws NullReferenceException. The ten non-key fields are copied through
		/// their setters, so each becomes flagged as changed.
		/// </summary>
		public override void InitDataBy(dtBase dataItem)
		{
			base.InitDataBy(dataItem);
			dtLOGSystemOperation conv = dataItem as dtLOGSystemOperation;
			mPriority = conv.mPriority;
			mOpsDateTime = conv.mOpsDateTime;
			mMessageCategory = conv.mMessageCategory;
			mExecCaseID = conv.mExecCaseID;
			mExecTaskID = conv.mExecTaskID;
			mFunctionName = conv.mFunctionName;
			mAction = conv.mAction;
			mMessageContent = conv.mMessageContent;
			mExecCaseName = conv.mExecCaseName;
			mExecTaskName = conv.mExecTaskName;
		}
			
	}
}
