/*
 * Serializable holder for a logged-in user's identity, organization and access attributes.
 */
using System;

namespace PrilaNor.BISuit.DataAccess
{
    [Serializable]
    public class typLoginUserInfo
    {
        public string mUserID { get; set; }
        public string mAccountID { get; set; }
        public string mEmail { get; set; }
        public string mNTAccount { get; set; }
        public string mUserNo { get; set; }
        public string mUserName { get; set; }
        public string mGender { get; set; }
        public string mUserImgageUrl { get; set; }
        public string mDirectManagerEmail { get; set; }
        public string mDepartmentName { get; set; }
        public string mDepartmentStructurePath { get; set; }
        public int mPositionLevel { get; set; }
        public string mPosition { get; set; }
        public int mAccessLevel { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// IsAdmin starts false, the same as the bool default.
        /// </summary>
        public typLoginUserInfo() { IsAdmin = false; }
        /// <summary>
        /// IsEmpty is true whenever mUserID is null or empty, whatever the other fields hold, so an
        /// instance with only other fields set still counts as empty.
        /// </summary>
        public bool IsEmpty { get { return string.IsNullOrEmpty(mUserID); } }
    }
}
