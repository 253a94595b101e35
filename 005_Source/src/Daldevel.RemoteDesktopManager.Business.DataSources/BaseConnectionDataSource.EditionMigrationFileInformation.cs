using System.IO;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        /// <summary>
        /// A file a data source uses, to be moved next to the options when the edition is migrated: where it is
        /// (<see cref="Source"/>) and where it goes (<see cref="Destination"/>).
        /// </summary>
        public class EditionMigrationFileInformation
        {
            public EditionMigrationFileInformation(BaseConnectionDataSource dataSource)
            {
                Datasource = dataSource;
            }

            public BaseConnectionDataSource Datasource { get; private set; }

            public string Source { get; protected set; }

            public string Destination { get; protected set; }

            /// <summary>True when another file already stands at the destination.</summary>
            public bool IsConflicted
            {
                get
                {
                    return !string.IsNullOrEmpty(Destination)
                        && File.Exists(Destination)
                        && !string.Equals(Path.GetFullPath(Destination), string.IsNullOrEmpty(Source) ? null : Path.GetFullPath(Source));
                }
            }

            /// <summary>Prepares the destination; derived classes then move their file.</summary>
            public virtual void Migrate()
            {
                if (string.IsNullOrEmpty(Destination))
                    return;

                string directory = Path.GetDirectoryName(Destination);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
            }
        }
    }
}
