// Stands in for the page-reader SDK (its managed wrapper, namespace MMM.Readers): the result,
// warning and event codes and the callback types shared by the full-page and the swipe modules.
// One ErrorCode holds both naming styles its callers use, so that no name is ambiguous.
namespace MMM.Readers
{
    /// <summary>Result of an SDK call, also passed to the error callbacks.</summary>
    public enum ErrorCode
    {
        eNone = 0,
        NoError = eNone,
        eError = 1,
        eScannerNotFound = 2,
        eAlreadyOpen = 3,
        /// <summary>The swipe module's reader is gone (its glass folder has disappeared).</summary>
        ReaderNotConnected = 4,
        eReaderIsBusy = 22,
        eEndOfFile = 98
    }

    /// <summary>Warnings passed to the warning callback.</summary>
    public enum WarningCode
    {
        /// <summary>A file of a document on the glass could not be read; the message names it.</summary>
        eFileNotRead = 1
    }

    /// <summary>Events of a document on the reader.</summary>
    public enum EventCode
    {
        eDOC_ON_WINDOW = 1,
        eEND_OF_DOC = 2,
        eDOC_AVAILABLE_FACE = 3
    }

    public delegate void ErrorDelegate(ErrorCode code, string message);

    public delegate void EventDelegate(EventCode code);

    public delegate void WarningDelegate(WarningCode code, string message);
}
