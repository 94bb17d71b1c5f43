using System;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides a update item.
	/// <remarks>We bind a name and value in the table.</remarks>
	/// </summary>
	public class clsUpdateItem
	{
		/// <summary>
		/// The name of the field.
		/// </summary>
		public string mFldName {get;set;}

		/// <summary>
		/// The data of the field.(varchar type)
		/// </summary>
		public string  mFldValue {get;set;}
        /// <summary>
        /// The data of the field.(binary type)
        /// </summary>
        public byte[] mFldBinary { get; set; }

		/// <summary>
		/// The data is a string?
		/// </summary>
		public bool mIsString {get;set;}

		/// <summary>
		/// Ignored when the cloumn is a computed.(Eg. can't assign in SET char list)
		/// </summary>
		public bool mIsComputedField {get;set;}

        public string GetFldName_Safty()
        {
            return string.Format("[{0}]", this.mFldName);
        }
        /// <summary>
        /// Return instance of verification from name and value.
        /// </summary>
        /// <param name="fldName">Field name.</param>
        /// <param name="fldValue">Field value.</param>
        /// <returns>new instance of verification from name and value.</returns>
        public clsUpdateItem(string fldName, string fldValue) : this(fldName, fldValue, true, false) { }
        /// <summary>
        /// Return instance of verification from name and value.
        /// </summary>
        /// <param name="fldName">Field name.</param>
        /// <param name="fldValue">Field value.</param>
        /// <param name="isString">The field is a string?</param>
        /// <returns>new instance of verification from name and value.</returns>
        public clsUpdateItem(string fldName, string fldValue, bool isString, bool isComputedField)
        {
            this.mFldName = fldName;
            this.mFldValue = fldValue;
            this.mIsString = isString;
            this.mIsComputedField = isComputedField;
        }
        public clsUpdateItem(string fldName, byte[] fldValue)
        {
            this.mFldName = fldName;
            this.mFldBinary = fldValue;
            // The SQL takes the data as a binary literal, e.g. 0x0AFF; null data stays NULL.
            this.mFldValue = (fldValue == null) ? null : "0x" + BitConverter.ToString(fldValue).Replace("-", "");
            this.mIsString = false;
            this.mIsComputedField = false;
        }

		/// <summary>
		/// Convert current verification to string.
		/// </summary>
		/// <returns>the limitation item in SQL query string mode.</returns>
		public override string ToString()
		{
            throw new Exception("We no need the function.");
		}
	}
}
