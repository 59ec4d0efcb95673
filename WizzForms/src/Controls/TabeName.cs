namespace WizzForms.Controls
{
    /// <summary>
    /// The tab open in the credit card window, which decides where a captured image goes.
    /// </summary>
    public enum TabeName
    {
        IdCard = 0,
        CreditCard = 1
    }
}
