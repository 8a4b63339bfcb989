namespace Dorveren.Cloud.Printing.UI
{
using Dorveren.Cloud.Printing.UI.Properties;

using Microsoft.ManagementConsole;

/// <summary>
/// The form view for either a UploadFolder or a DownloadFolder.
/// </summary>
public abstract class TransferFolderFormView : CloudPrintingFormView
{
    /// <summary>
    /// This is set by the subclass in OnInitialize; every accessor below dereferences it.
    /// </summary>
    protected TransferFolderNode node;

    #region Data Binding: Accessors to Property Values

    /// <summary>
    /// Gets/Sets the human-readable Name that contains uniqueness of this instance.
    /// </summary>
    public string Name
    {
        get
        {
            return this.node.Name;
        }

        set
        {
            this.node.Name = value;
        }
    }

    /// <summary>
    /// Gets/Sets the folder from which to look for files to transfer.
    /// </summary>
    public string SourceFolder
    {
        get
        {
            return this.node.SourceFolder;
        }

        // The folder and DoArchive setters revalidate the whole form at once, while Name,
        // IsEnabled and DoOverwrite do not.
        set
        {
            this.node.SourceFolder = value;
            this.Validate();
        }
    }

    /// <summary>
    /// Gets/Sets the folder to archive files to after the transfer.
    /// </summary>
    public string ArchiveFolder
    {
        get
        {
            return this.node.ArchiveFolder;
        }

        set
        {
            this.node.ArchiveFolder = value;
            this.Validate();
        }
    }

    /// <summary>
    /// Gets/Sets the folder to transfer files to.
    /// </summary>
    public string TargetFolder
    {
        get
        {
            return this.node.TargetFolder;
        }

        set
        {
            this.node.TargetFolder = value;
            this.Validate();
        }
    }

    /// <summary>
    /// Gets/Sets whether this instance is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return this.node.IsEnabled;
        }

        set
        {
            this.node.IsEnabled = value;
        }
    }

    /// <summary>
    /// Gets/Sets whether this instance archives files to another folder.
    /// </summary>
    public bool DoArchive
    {
        get
        {
            return this.node.DoArchive;
        }

        set
        {
            this.node.DoArchive = value;
            this.Validate();
        }
    }

    /// <summary>
    /// Gets/Sets whether this instance overwrites existing files at the target when transferring a file.
    /// </summary>
    public bool DoOverwrite
    {
        get
        {
            return this.node.DoOverwrite;
        }

        set
        {
            this.node.DoOverwrite = value;
        }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Implementations drive the control's validation, which sets or clears the error marks.
    /// </summary>
    internal abstract void Validate();

    internal abstract string ValidateSource();

    internal abstract string ValidateTarget();

    internal abstract string ValidateArchive();

    /// <summary>
    /// An empty string means valid. Callers treat null or empty as no error.
    /// </summary>
    protected string ValidateLocalFolder(string path)
    {
        if (!TestFoldersHelper.IsValidLocalPath(path))
        {
            return string.Format(Resources.Validation_invalid_local_path, path);
        }

        return string.Empty;
    }

    protected string ValidateRemoteFolder(string path)
    {
        if (!TestFoldersHelper.IsValidLnPath(path))
        {
            return string.Format(Resources.Validation_invalid_LN_path, path);
        }

        return string.Empty;
    }

    #endregion

    #region Shared Functionality

    /// <summary>
    /// This acts on the snap-in's root node rather than on this folder node. The direct casts throw
    /// if the snap-in or root node is of another type.
    /// </summary>
    internal void DoRevert()
    {
        ((CloudPrintingRootNode)((CloudPrintingSnapIn)this.node.SnapIn).RootNode).Reload();
    }

    /// <summary>
    /// Like DoRevert, this goes through the root node, not this folder.
    /// </summary>
    internal void DoSave()
    {
        ((CloudPrintingRootNode)((CloudPrintingSnapIn)this.node.SnapIn).RootNode).Save();
    }

    #endregion
}
}
