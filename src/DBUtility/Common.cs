namespace Fas.DBUtility
{
    /// <summary>
    /// Settings shared by the data access classes.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The SQL Server connection string. The caller sets it before it creates any data access
        /// object, since each one reads it when it is made.
        /// </summary>
        public static string SqlCnn;
    }
}
