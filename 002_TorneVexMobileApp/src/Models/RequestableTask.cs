/*
 * Adds display values to a task request: a glyph looked up from the task id, and a fixed
 * light-gray background with a 20%-opacity variant of that colour.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorneVex.MobileApp.Services;
using TorneVex.Models;

namespace TorneVex.MobileApp.Models
{
    public class RequestableTask : TaskRequest
    {
        public string Glyph { get { return TaskService.Glyph(TaskId); } }

        public Xamarin.Forms.Color AlphaColor { get { return new Xamarin.Forms.Color(BackgroundColor.R, BackgroundColor.G, BackgroundColor.B, 0.2); } }

        public Xamarin.Forms.Color BackgroundColor { get { return Xamarin.Forms.Color.LightGray; } }

        public RequestableTask(TorneVex.Models.Api.MailItem mail, TaskNameId type)
            : base(mail, type)
        {
        }
    }
}
