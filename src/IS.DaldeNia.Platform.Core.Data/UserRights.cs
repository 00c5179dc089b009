namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Право пользователя на таблицу (IN, UP, DL)
    /// </summary>
    public class UserRights
    {
        public string TableName { get; set; }

        public string Rights { get; set; }
    }
}
