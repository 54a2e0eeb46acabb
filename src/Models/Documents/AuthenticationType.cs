/*
 * Names the two kinds of authentication here: Platform and OS.
 */
namespace HmiApplication.DataService.Models.Documents
{
    public enum AuthenticationType
    {
        Platform,
        OS
    }
}
