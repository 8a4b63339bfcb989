// Stands in for MMC 3.0's managed API (Microsoft.ManagementConsole.dll): the snap-in, its image
// lists and the attributes that describe it.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("mmc")]

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Base class of a snap-in: its root node, images, modified flag and console.
    /// </summary>
    public abstract class SnapIn
    {
        internal SnapInHost host;
        private ScopeNode rootNode;

        protected SnapIn()
        {
            this.Console = new Advanced.Console();
            this.LargeImages = new SnapInImageList();
            this.SmallImages = new SnapInImageList();
        }

        public ScopeNode RootNode
        {
            get { return this.rootNode; }
            set
            {
                this.rootNode = value;
                value.snapIn = this;
            }
        }

        public SnapInImageList LargeImages { get; private set; }

        public SnapInImageList SmallImages { get; private set; }

        /// <summary>
        /// When set as the console closes, the console calls <see cref="OnSaveCustomData"/>.
        /// </summary>
        public bool IsModified { get; set; }

        public Advanced.Console Console { get; private set; }

        protected internal virtual void OnInitialize()
        {
        }

        protected internal virtual byte[] OnSaveCustomData(SyncStatus status)
        {
            return null;
        }
    }

    /// <summary>
    /// Images of a snap-in, added as strips of square images.
    /// </summary>
    public class SnapInImageList
    {
        internal ImageList list = new ImageList();

        public Color TransparentColor
        {
            get { return this.list.TransparentColor; }
            set { this.list.TransparentColor = value; }
        }

        public void AddStrip(Bitmap bitmap)
        {
            if (this.list.Images.Count == 0)
            {
                this.list.ImageSize = new Size(bitmap.Height, bitmap.Height);
            }
            this.list.Images.AddStrip(bitmap);
        }
    }

    /// <summary>
    /// Marks the snap-in class of an assembly: its id and the names it is registered with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        internal string guid;

        public SnapInSettingsAttribute(string guid)
        {
            this.guid = guid;
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string Vendor { get; set; }

        /// <summary>
        /// The class of the assembly that carries this attribute.
        /// </summary>
        internal static Type Find(Assembly assembly)
        {
            return assembly.GetTypes().First(t => t.IsDefined(typeof(SnapInSettingsAttribute), false));
        }
    }

    /// <summary>
    /// Names the module that holds the snap-in's about texts and icon.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInAboutAttribute : Attribute
    {
        public SnapInAboutAttribute(string resourceModule)
        {
        }

        public int IconId { get; set; }
    }
}
