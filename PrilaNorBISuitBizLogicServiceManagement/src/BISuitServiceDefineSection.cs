/*
 * Reads a custom configuration section that maps task categories to service endpoints. GetConfig
 * fetches the section by its fixed name through ConfigurationManager and throws
 * ConfigurationErrorsException when it is absent. The section's ServiceProviderConfig collection
 * builds a TaskCategoryItem for each entry and keys it by TaskCategory, and each item exposes its
 * required attributes as strings.
 */
using System.Configuration;

namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    #region standard service defination section
    /// <summary>
    /// Used for process standard service support
    /// </summary>
    public class BISuitServiceDefineSection : ConfigurationSection
    {
        /// <summary>
        /// Must match the section name registered in the application configuration, or GetConfig
        /// throws.
        /// </summary>
        private static string _sectionName = "BISuitServiceDefineSection";
        /// <summary>
        /// IsDefaultCollection is false, so the entries sit inside a child element of this name
        /// rather than directly under the section element.
        /// </summary>
        [ConfigurationProperty("ServiceProviderConfig", IsDefaultCollection = false)]
        public ServiceProviderConfig ServiceProviderConfig
        {
            get {
                return (ServiceProviderConfig)this["ServiceProviderConfig"];
            }
        }
        public static BISuitServiceDefineSection GetConfig()
        {
            BISuitServiceDefineSection curSection = (BISuitServiceDefineSection)ConfigurationManager.GetSection(_sectionName);
            if (null == curSection)
            {
                throw new ConfigurationErrorsException("Section " + _sectionName + " is not found");
            }
            return curSection;
        }
    }


    public class ServiceProviderConfig : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TaskCategoryItem();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TaskCategoryItem)element).TaskCategory;
        }
    }


    public class TaskCategoryItem : ConfigurationElement
    {
        /// <summary>
        /// All four attributes are required, so an entry missing any of them makes loading the
        /// section fail before these getters run.
        /// </summary>
        [ConfigurationProperty("TaskCategory", IsRequired = true)]
        public string TaskCategory
        {
            get { return this["TaskCategory"].ToString(); }
        }

        [ConfigurationProperty("ServiceCategory", IsRequired = true)]
        public string ServiceCategory
        {
            get { return this["ServiceCategory"].ToString(); }
        }


        [ConfigurationProperty("ServiceInvokeURL", IsRequired = true)]
        public string ServiceInvokeURL
        {
            get { return this["ServiceInvokeURL"].ToString(); }
        }

        [ConfigurationProperty("InvokeMethod", IsRequired = true)]
        public string InvokeMethod
        {
            get { return this["InvokeMethod"].ToString(); }
        }

    }
    #endregion
}
