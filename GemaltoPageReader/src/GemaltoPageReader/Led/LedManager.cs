/*
 * Drives the reader's status LED and sound. Each public call stores one ELed state and pushes it
 * to the SDK with fixed LED and sound settings. Dispose and Reset both return the device to the
 * default state.
 */
using System;
using MMM.Readers;
using MMM.Readers.FullPage;
using MMM.Readers.Modules;

namespace DalviVia.Readers.GemaltoPageReader.Led
{
    internal class LedManager : IDisposable
    {
        private ELed State;
        private readonly LedSettings led;
        private readonly SoundSettings sound;

        public LedManager()
        {
            State = ELed.Default;
            led = new LedSettings {puDocumentStatusLedTimeout = 20};
            sound = new SoundSettings();
        }

        public void Dispose()
        {
            State = ELed.Default;
            Signal();
        }

        /// <summary>
        /// null resets to default; true shows Passed and false shows Failed.
        /// </summary>
        public void SignalValidationResult(Boolean? isValid)
        {
            if (!isValid.HasValue)
            {
                Reset();
            }
            else
            {
                State = isValid.Value
                          ? ELed.Passed
                          : ELed.Failed;
                Signal();
            }
        }

        public void Reset()
        {
            State = ELed.Default;
            Signal();
        }

        /// <summary>
        /// Sends the current state together with the sound and LED settings through
        /// Signals.SignalEvent; the SDK result is returned, but no caller here checks it.
        /// </summary>
        private ErrorCode Signal()
        {
            return Signals.SignalEvent(sound, led, State);
        }
    }
}
