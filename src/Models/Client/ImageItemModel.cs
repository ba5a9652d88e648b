namespace ZENTETOR.APP.Models.Client
{
    public class ImageItemModel : BaseClientModel
    {
        /// <summary>
        /// base64 图片的来源（0 需要转换的 1已经转换的）
        /// </summary>
        private int _sourceFlag;

        public int SourceFlag
        {
            get { return _sourceFlag; }
            set
            {
                // Equal values return early so no PropertyChanged is raised.
                if (_sourceFlag == value)
                    return;
                _sourceFlag = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path { get; set; }

        public ImageItemModel()
        {

        }

        /// <summary>
        /// Setting SourceFlag through the property raises PropertyChanged when sourceFlag is non-zero. No
        /// handler can be attached yet at this point.
        /// </summary>
        public ImageItemModel(int sourceFlag,string path)
        {
            SourceFlag = sourceFlag;
            Path = path;
        }

    }
}
