using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public partial class RepositoryEntity
    {
        public DateTime CreationDate { get; set; }

        public string Description { get; set; }

        public bool Favorite { get; set; }

        public Guid ID { get; set; }

        public string IDString => ID.ToString();

        public byte[] ImageBytes { get; set; }

        public string ImageName { get; set; }

        public bool IsAllowedOffline { get; set; }

        public string Name { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string ModifiedLoggedUserName { get; set; }

        public string ModifiedUserName { get; set; }

        public string SecurityGroup { get; set; }

        /// <summary>
        /// The repository on the current row of a reader over the Repository table (a missing column or a null leaves
        /// the default).
        /// </summary>
        public static RepositoryEntity FromDataReader(IDataReader reader)
        {
            var repository = new RepositoryEntity();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                    continue;

                object value = reader.GetValue(i);
                switch (reader.GetName(i).ToUpperInvariant())
                {
                    case "ID":
                        repository.ID = value is Guid guid ? guid : value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
                        break;
                    case "NAME":
                        repository.Name = value.ToString();
                        break;
                    case "DESCRIPTION":
                        repository.Description = value.ToString();
                        break;
                    case "IMAGE":
                        repository.ImageBytes = value as byte[];
                        break;
                    case "IMAGENAME":
                        repository.ImageName = value.ToString();
                        break;
                    case "ISALLOWEDOFFLINE":
                        repository.IsAllowedOffline = Convert.ToBoolean(value);
                        break;
                    case "SECURITYGROUP":
                        repository.SecurityGroup = value.ToString();
                        break;
                    case "CREATIONDATE":
                        repository.CreationDate = Convert.ToDateTime(value);
                        break;
                    case "MODIFIEDDATE":
                        repository.ModifiedDate = Convert.ToDateTime(value);
                        break;
                    case "MODIFIEDLOGGEDUSERNAME":
                        repository.ModifiedLoggedUserName = value.ToString();
                        break;
                    case "MODIFIEDUSERNAME":
                        repository.ModifiedUserName = value.ToString();
                        break;
                }
            }

            return repository;
        }
    }
}
