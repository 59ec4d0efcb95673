using System;

namespace SELVARIA.Shared
{
    /// <summary>
    /// Keeps the raw text of scans, and the text of scans that could not be recognised.
    /// </summary>
    public interface ISavingService
    {
        void SaveRaw(string data);

        void SaveUnrecognized(string data);
    }

    /// <summary>
    /// Shows the progress of a long operation.
    /// </summary>
    public interface IProgressService
    {
        void SetProgress(OperationProgressInfo info);
    }

    /// <summary>
    /// The state of an operation: a text with a position out of a maximum; a marquee has no known
    /// end (Maximum -1), and Ready means nothing is running.
    /// </summary>
    public class OperationProgressInfo
    {
        public static readonly OperationProgressInfo Ready = new OperationProgressInfo("Ready", 0, 0);

        public OperationProgressInfo(string text, int value, int maximum)
        {
            Text = text;
            Value = value;
            Maximum = maximum;
        }

        public string Text { get; }
        public int Value { get; }
        public int Maximum { get; }

        public static OperationProgressInfo CreateMarque(string text)
        {
            return new OperationProgressInfo(text, 0, -1);
        }
    }

    /// <summary>
    /// Central handling of errors: logging them and showing them to the user.
    /// </summary>
    public interface IExceptionService
    {
        void ProcessException(Exception e);

        void ShowError(string message, string details);

        string CreateExceptionDetails(Exception e);

        void SendException(Exception e, string details, string description);
    }
}
