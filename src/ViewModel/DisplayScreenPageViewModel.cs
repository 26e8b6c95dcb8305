namespace RenvoTro.ViewModel
{
    /// <summary>
    /// View model of a mirror window's screen: the sound switch shown on it and its recording state.
    /// </summary>
    public class DisplayScreenPageViewModel : ViewModelBase
    {
        private bool _soundIsOpened;
        private bool _isRecording;

        public bool SoundIsOpened
        {
            get { return _soundIsOpened; }
            set
            {
                _soundIsOpened = value;
                OnPropertyChanged();
            }
        }

        public bool IsRecording
        {
            get { return _isRecording; }
            set
            {
                _isRecording = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ends a recording of the screen, as when the phone turns or goes offline.
        /// </summary>
        public void CloseRecord()
        {
            IsRecording = false;
        }
    }
}
