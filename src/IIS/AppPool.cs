using System;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
    /// <summary>
    /// Wraps one application pool. It has no children and reads all of its properties.
    /// </summary>
    public class AppPool : BaseEntry
    {
        public const String SCHEMA_CLASS_NAME = "IIsApplicationPool";

        /// <summary>
        /// Initializes an instance of this class.
        /// </summary>
        /// <param name="entry"></param>
        public AppPool(DirectoryEntry entry)
            : base(entry)
        {
        }

        protected override void HandleChild(DirectoryEntry child)
        {

        }

        protected override void BeforeRefresh()
        {
            
        }

        protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }

        /// <summary>
        /// checks if directory entry is app pool
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static bool IsAppPool(DirectoryEntry entry)
        {
            return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
        }

    }
}
