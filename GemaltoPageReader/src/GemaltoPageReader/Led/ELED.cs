namespace DalviVia.Readers.GemaltoPageReader.Led
{
    /// <summary>
    /// Описывает состояние LED для MMM считывателей
    /// </summary>
    public enum ELed
    {
        /// <summary>
        /// Состояние "Успешно завершенная процедура" (зеленый)
        /// </summary>
        Passed = 4,

        /// <summary>
        /// Состояние "Процедура завершена с ошибкой" (красный)
        /// </summary>
        Failed = 3,

        /// <summary>
        /// Состояние "Готов к получению документа" (желтый)
        /// </summary>
        Default = 15,
    }
}
