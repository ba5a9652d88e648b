// Stand-in for Acr.UserDialogs (UserDialogs.Instance, IUserDialogs, IProgressDialog): dialogs on the console.
// Alerts print "[提示] message"; a confirm prints "[确认] message (y/n)" and reads one line from
// Console.In ("y" = yes; anything else or end of input = no); loading prints "[加载] title" and its end "[加载结束]".
// Instance is settable so a test can put its own implementation in.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        void ShowLoading(string title = null);

        void HideLoading();

        IProgressDialog Loading(string title = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    public class ConsoleUserDialogs : IUserDialogs
    {
        bool loading;

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Console.Out.WriteLine("[提示] " + message);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            Console.Out.WriteLine("[确认] " + message + " (y/n)");
            var answer = Console.In.ReadLine();
            return Task.FromResult(string.Equals(answer?.Trim(), "y", StringComparison.OrdinalIgnoreCase));
        }

        public void ShowLoading(string title = null)
        {
            loading = true;
            Console.Out.WriteLine("[加载] " + title);
        }

        public void HideLoading()
        {
            if (!loading)
                return;
            loading = false;
            Console.Out.WriteLine("[加载结束]");
        }

        public IProgressDialog Loading(string title = null)
        {
            ShowLoading(title);
            return new ProgressDialog(this);
        }

        class ProgressDialog : IProgressDialog
        {
            readonly ConsoleUserDialogs owner;

            public ProgressDialog(ConsoleUserDialogs owner)
            {
                this.owner = owner;
            }

            public void Dispose() => owner.HideLoading();
        }
    }
}
