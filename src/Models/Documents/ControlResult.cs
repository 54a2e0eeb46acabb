using System;
using System.Runtime.Serialization;

namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Returns the result of a control post
    /// </summary>
    [Serializable]
    [DataContract]
    public enum ControlResult
    {
        /// <summary>
        /// The control post was a success
        /// </summary>
        [EnumMember]
        Success,
        /// <summary>
        /// The control post was unsuccessful
        /// </summary>
        [EnumMember]
        Unsuccessful,
        /// <summary>
        /// The user could not be authenticated
        /// </summary>
        [EnumMember]
        CouldNotAuthenticate,
        /// <summary>
        /// The datapoint being posted does not exist
        /// </summary>
        [EnumMember]
        DataPointDoesNotExist
    }
}
