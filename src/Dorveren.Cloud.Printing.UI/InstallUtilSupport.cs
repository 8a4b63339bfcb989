/*
 * Registers the snap-in during installation through an empty SnapInInstaller subclass.
 */
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.ManagementConsole;

namespace Dorveren.Cloud.Printing.UI
{
  /// <summary>
  /// RunInstaller(true) makes InstallUtil run this installer for the assembly.
  /// </summary>
  [RunInstaller(true)]
  public class InstallUtilSupport : SnapInInstaller
  {
  }
}
