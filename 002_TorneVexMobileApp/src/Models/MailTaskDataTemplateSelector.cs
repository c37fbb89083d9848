using Xamarin.Forms;

namespace TorneVex.MobileApp.Models
{
    /// <summary>
    /// Picks a task row by the task's state: completed, accepted (processing) or only requested.
    /// </summary>
    public class MailTaskDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RequestedTemplate { get; set; }
        public DataTemplate AcceptedTemplate { get; set; }
        public DataTemplate CompletedTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var task = (MailTask)item;
            if (task.isCompleted)
                return CompletedTemplate;
            return task.isAccepted ? AcceptedTemplate : RequestedTemplate;
        }
    }
}
