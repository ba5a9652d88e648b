/*
 * Downloads the service policy PDF and exposes it as a stream for a view to bind to. Failures are
 * reported in an alert.
 */
using System.IO;
using System.Threading.Tasks;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels.Account
{
    public class ReadPolicyViewModel : BaseViewModel
    {
        Stream _pdfDocumentStream;

        public Stream PdfDocumentStream
        {
            get { return _pdfDocumentStream; }
            set
            {
                if (Equals(_pdfDocumentStream, value))
                    return;

                _pdfDocumentStream = value;
                OnPropertyChanged();
            }
        }

        public async Task OnLoad()
        {
            try
            {
                LoadingUtil.Show("数据加载中...");
                var data = await WebApiClient.DownloadFile("app-services.pdf");
                // Each load wraps the bytes in a new stream. Because Stream uses reference
                // equality, the Equals check passes and the change notification fires.
                this.PdfDocumentStream = new MemoryStream(data);
            }
            catch (System.Exception ex)
            {
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }
    }
}
