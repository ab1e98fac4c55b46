using System.Runtime.Serialization;

namespace SilverlightProject.Web
{
    /// <summary>
    /// A row of TB_zdgl_Users: a customer.
    /// </summary>
    [DataContract]
    public class TB_zdgl_Users
    {
        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string XingM { get; set; }

        [DataMember]
        public string Phone { get; set; }

        /// <summary>Sex: 男 or 女.</summary>
        [DataMember]
        public string XingB { get; set; }

        /// <summary>Age.</summary>
        [DataMember]
        public int NianL { get; set; }
    }
}
