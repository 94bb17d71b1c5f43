namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// Settings of the portal's menu.
    /// </summary>
    public class clsMenuSetting
    {
        /// <summary>
        /// The level of a menu item (its MenuType): a deeper level has the greater number.
        /// </summary>
        public static class VisibleType
        {
            public const int FirstMenu = 1;
            public const int SecondMenu = 2;
            public const int ThirdMenu = 3;
        }
    }
}
