/*
 * Base for classes that wrap one stored procedure: a subclass sets _procName and optionally
 * _schemaName, builds parameters in InitParameter and reads output values in InitExecuteResult.
 * ProcExecute and ProcExecuteReturnTable call InitParameter, run the procedure through the shared
 * clsMSSqlAccessOpr, then hand the same parameter objects to InitExecuteResult, so their Value
 * fields already hold what the procedure returned.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Stored Procedure Biz Base
    /// </summary>
    public class procBase
    {
        protected clsMSSqlAccessOpr _ObjDBAccessOpr;
        protected string _procName = string.Empty;
        protected string _schemaName = string.Empty;

        /// <summary>
        /// procedure name
        /// </summary>
        public string procName
        {
            get
            {
                // With a schema the name is bracketed: schema dbo and procedure GetOrders give
                // [dbo].[GetOrders]; without one, _procName is used as it stands.
                if (string.IsNullOrEmpty(_schemaName))
                {
                    return _procName;
                }
                else
                {
                    return string.Format("[{0}].[{1}]", _schemaName, _procName);
                }
            }
        }

        /// <summary>
        /// schema name
        /// </summary>
        public string schemaName
        {
            get
            {
                return this._schemaName;
            }
        }

        public procBase(clsMSSqlAccessOpr objDBAccessOpr)
        {
            this._ObjDBAccessOpr = objDBAccessOpr;
        }

        /// <summary>
        /// return execute result
        /// </summary>
        /// <returns></returns>
        public int ProcExecute()
        {
            int ret = 0;

            // Without a data access object the procedure is not run and 0 is returned.
            if (_ObjDBAccessOpr != null)
            {
                SqlParameter[] arrSPParm = InitParameter();

                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = procName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;

                foreach (SqlParameter parm in arrSPParm)
                {
                    cmd.Parameters.Add(parm);
                }

                // ExecuteNonQuery disposes the command, but the parameter objects stay readable
                // for InitExecuteResult.
                ret = _ObjDBAccessOpr.ExecuteNonQuery(cmd);

                InitExecuteResult(arrSPParm);
            }
            return ret;
        }

        /// <summary>
        ///  return returned result as data table
        /// </summary>
        /// <returns></returns>
        public DataTable ProcExecuteReturnTable()
        {
            DataTable retDt = null;

            if (_ObjDBAccessOpr != null)
            {
                SqlParameter[] arrSPParm = InitParameter();

                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = procName;
                cmd.CommandType = CommandType.StoredProcedure;

                foreach (SqlParameter parm in arrSPParm)
                {
                    cmd.Parameters.Add(parm);
                }

                // ExecuteTable sets the timeout to 0 itself; without a data access object this
                // method returns null.
                retDt = _ObjDBAccessOpr.ExecuteTable(cmd);

                InitExecuteResult(arrSPParm);
            }
            return retDt;
        }

        public ArrayList ProcExecuteReturnArrayList()
        {
            return clsArrayOpr.ConvertTableToArrayList(this.ProcExecuteReturnTable());
        }

        /// <summary>
        /// it will be called before ExecuteNonQuery
        /// </summary>
        /// <returns></returns>
        protected virtual SqlParameter[] InitParameter()
        {
            // Overrides return an array, empty when the procedure takes no parameters, because
            // both execute methods enumerate it.
            return null;
        }

        /// <summary>
        /// it will be called after execution
        /// </summary>
        /// <param name="arrParm"></param>
        /// <returns></returns>
        protected virtual void InitExecuteResult(SqlParameter[] arrParm)
        {
        }
    }
}
