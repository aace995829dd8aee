/*
 * Holds one row as plain auto-properties; nothing here fills or checks them.
 */
using System;

namespace DataModels
{
    /// <summary>
    /// HIS 挂号病人(当日挂号信息)
    /// </summary>
    public class I_Patiens
    {
        public string PatientID { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string ContactID { get; set; }
        /// <summary>
        /// BirtDay is text while RegisterTime is a DateTime, so BirtDay is not parsed or checked
        /// here.
        /// </summary>
        public string BirtDay { get; set; }
        /// <summary>
        /// Age is a separate int that nothing here derives from BirtDay; it is 0 until assigned.
        /// </summary>
        public int Age { get; set; }
        public string PhoneNumber { get; set; }
        public string Nationality { get; set; }
        public string EthnicGroup { get; set; }
        public string Maritalstatus { get; set; }
        public string Occupation { get; set; }
        public string DegreeCode { get; set; }
        public string WorkPlaceName { get; set; }
        public DateTime RegisterTime { get; set; }
    }
}
