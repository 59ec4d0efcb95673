using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DalviVia.WF.Common.FileSystem;
using WizzForms.Services.Interfaces;

namespace WizzForms.Automation
{
    /// <summary>
    /// The profile mappings as an XML file (the program keeps them in AppPath\ProfilesMapping.xml).
    /// </summary>
    public class XmlProfileMappingRepository : IProfileMappingRepository
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<ProfileMapping>), new XmlRootAttribute("ProfileMappings"));

        private readonly string _fileName;

        /// <summary>
        /// The mappings of the program (AppPath\ProfilesMapping.xml).
        /// </summary>
        public XmlProfileMappingRepository()
            : this(Path.Combine(ApplicationSettings.Default.AppPath, "ProfilesMapping.xml"))
        {
        }

        public XmlProfileMappingRepository(string fileName)
        {
            _fileName = fileName;
        }

        public List<ProfileMapping> Load()
        {
            if (!File.Exists(_fileName))
            {
                return new List<ProfileMapping>();
            }
            using (var stream = File.OpenRead(_fileName))
            {
                return (List<ProfileMapping>)Serializer.Deserialize(stream);
            }
        }

        public void Save(IEnumerable<ProfileMapping> mappings)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(_fileName));
            if (!Directory.Exists(directory))
            {
                DirectryCreator.CreateDirWithPermissions(directory);
            }
            using (var stream = File.Create(_fileName))
            {
                Serializer.Serialize(stream, mappings.ToList());
            }
        }
    }
}
