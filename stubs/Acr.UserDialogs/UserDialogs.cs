// Stand-in for Acr.UserDialogs (UserDialogs.Instance, IUserDialogs, IProgressDialog): dialogs on the console.
// Alerts print "[提示] message"; a confirm prints "[确认] message (y/n)" and reads one line from
// Console.In ("y" = yes; anything else or end of input = no); loading prints "[加载] title" and its end "[加载结束]".
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title, string okText);

        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);

        void ShowLoading(string title);

        void HideLoading();

        IProgressDialog Loading(string title);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();
    }

    public class ConsoleUserDialogs : IUserDialogs
    {
        bool loading;

        public Task AlertAsync(string message, string title, string okText)
        {
            Console.Out.WriteLine("[提示] " + message);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            Console.Out.WriteLine("[确认] " + message + " (y/n)");
            var answer = Console.In.ReadLine();
            return Task.FromResult(string.Equals(answer?.Trim(), "y", StringComparison.OrdinalIgnoreCase));
        }

        public void ShowLoading(string title)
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

        public IProgressDialog Loading(string title)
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
