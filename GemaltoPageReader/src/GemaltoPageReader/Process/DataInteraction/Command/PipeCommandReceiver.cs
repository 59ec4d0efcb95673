namespace DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Command
{
    using System;
    using DalviVia.WF.Logging;
    using System.Threading.Tasks;

    /// <summary>
    /// Класс, создающий слушатель, принимающий команды из пайпа
    /// </summary>
    internal class PipeCommandReceiver : IDisposable
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="PipeCommandReceiver"/>.
        /// </summary>
        internal PipeCommandReceiver()
        {
            // Execute is handed to the pipe client as the callback for each received text.
            this.client = new PipeClient(this.Execute);
        }

        private readonly PipeClient client;

        /// <summary>
        /// Возвращает возможность выполнения команд
        /// </summary>
        internal bool Connected => this.client.Connected;

        /// <summary>
        /// Запускает прослушивание команд
        /// </summary>
        public void Init()
        {
            this.client.Init();
        }

        /// <summary>
        /// Запускает прослушивание команд асинхронно
        /// </summary>
        public Task InitAsync()
        {
            return this.client.InitAsync();
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            this.client.Dispose();
        }

        /// <summary>
        /// Функция выполнения команд
        /// </summary>
        /// <param name="txt">Команда</param>
        /// <returns>true = команда обработана, false = пустая команда или ошибка</returns>
        public bool Execute(string txt)
        {
            // Every command is logged before validation, including null and empty ones.
            GlobalLogger.Instance?.Info("Command: " + (txt ?? "null"));

            // если данные пустые - просто пропускаем
            if (string.IsNullOrEmpty(txt))
            {
                return false;
            }

            // конвертация данных в инструкции
            try
            {
                // The command is split on every colon, so "Calibrate:x:true" gives name, argument
                // and flag; fields past the third are ignored.
                string[] data = txt.Split(new[] { ':' });
                string cmd = data[0];
                // A command without a colon gets an empty argument instead of failing on the
                // missing index.
                string arg = data.Length == 1 ? string.Empty : data[1];

                switch (cmd)
                {
                    case "ConnectReader":
                        this.OnConnectToReader?.Invoke(arg);
                        break;

                    case "DisconnectReader":
                        this.OnDisconnectReader?.Invoke();
                        break;

                    case "LedSignal":
                        bool? signal = this.GetSignalArgument(arg);
                        this.OnSignal?.Invoke(signal);
                        break;

                    case "ReleaseDocument":
                        this.OnRelease?.Invoke();
                        break;

                    case "Calibrate":
                        // Only a third field parsed by Convert.ToBoolean sets the update flag;
                        // text other than "True" or "False" throws, is logged and the command is
                        // refused.
                        bool shouldUpdate = data.Length == 3 && Convert.ToBoolean(data[2]);
                        this.OnCalibrate?.Invoke(arg, shouldUpdate);
                        break;

                    case "Exit":
                        // The pipe client is disposed before the exit handler runs, so no further
                        // commands arrive while the process shuts down.
                        this.client.Dispose();
                        this.OnExit?.Invoke();
                        break;
                }

                // Unknown command names match no case but still count as handled and return true.
                return true;
            }
            catch (Exception e)
            {
                // Any exception from parsing or from a handler is logged and reported as false, so
                // the listener keeps running.
                GlobalLogger.Instance?.Exception(e, string.Empty, "Execute");
                return false;
            }
        }

        /// <summary>
        /// Получение аргумента для сигнала
        /// </summary>
        /// <param name="arg">Исходные данные</param>
        /// <returns>Итоговые данные</returns>
        private bool? GetSignalArgument(string arg)
        {
            // The literal "null" and any text that is not a boolean both turn into null for the
            // signal handler.
            if (arg == "null")
            {
                return null;
            }

            bool result;
            if (bool.TryParse(arg, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Действие при подключении к ридеру
        /// </summary>
        internal Action<string> OnConnectToReader;

        /// <summary>
        /// Действие при отключении ридера
        /// </summary>
        internal Action OnDisconnectReader;

        /// <summary>
        /// Действие при закрытии приложения
        /// </summary>
        internal Action OnExit;

        /// <summary>
        /// Действие при освобождении документа
        /// </summary>
        internal Action OnRelease;

        /// <summary>
        /// Действие при обновлении данных светодиода
        /// </summary>
        internal Action<bool?> OnSignal;

        /// <summary>
        /// Действие при команде калибровки
        /// </summary>
        internal Action<string, bool> OnCalibrate;
    }
}
