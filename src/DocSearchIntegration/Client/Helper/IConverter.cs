namespace DocSearchIntegration.Client.Helper
{
    /// <summary>
    /// Converter from string to object.
    /// </summary>
    public interface IConverter
    {
        /// <summary>
        /// Turns a string value into an object of the implementing converter's target type.
        /// </summary>
        object Convert(string val);
    }
}
