using System;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// История паролей пользователя (пароль зашифрован DES)
    /// </summary>
    public class PasswordHistory : DomainObject
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public DateTime ChangeDate { get; set; }
    }
}
