/*
 * Integration upload results and folders; an upload response reports Error until Success is set.
 */
namespace TorneVex.Models
{
    public class IntegrationUploadResponse
    {
        public enum Status
        {
            Success,
            Error
        }

        public string Message;
        public Status Result = Status.Error;
    }

    public class IntegrationFolder
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
