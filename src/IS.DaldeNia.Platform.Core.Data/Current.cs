/*
 * Process-wide static state holding the signed-in inspector and application flags. Nothing is
 * scoped per thread or request, so every caller sees the last assignment.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Авторизованный пользователь, устанавливается приложением после входа
    /// </summary>
    public static class Current
    {
        public static Inspector Inspector { get; set; }

        public static Inspectorate Inspectorate { get; set; }

        public static long Inspector_Id
        {
            // Returns 0 when nobody is signed in.
            get { return Inspector == null ? 0 : Inspector.Id; }
        }

        public static long? Inspectorate_Id
        {
            // Uses the Inspectorate object's Id first, then the inspector's foreign key, and gives
            // null when both are absent.
            get { return Inspectorate != null ? Inspectorate.Id : Inspector?.Inspectorate_Id; }
        }

        public static bool IsUniversal { get; set; }

        public static bool IsOnlineClient { get; set; }

        public static bool IsMain { get; set; }
    }

    /// <summary>
    /// Настройки приложения
    /// </summary>
    public static class Options
    {
        public static bool CheckAllowEditPersonToUnivInspectionsInOnlineMode { get; set; }

        public static bool CheekEditReceivership { get; set; }
    }
}
