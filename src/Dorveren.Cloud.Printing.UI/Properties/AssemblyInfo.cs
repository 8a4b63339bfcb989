using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dorveren.Cloud.Printing.UI.Tests")]
