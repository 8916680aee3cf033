namespace RENDALOR.Resources
{
    /// <summary>The maker's name and contact details that the add-in shows as its author.</summary>
    public static class Company
    {
        public static string CompanyName => "RENDALOR";
        public static string Website => "https://www.example.com";
        public static string Email => "info@example.com";
        public static string Address1 => string.Empty;
        public static string Address2 => string.Empty;
        public static string Address3 => string.Empty;
        public static string Address4 => string.Empty;
    }
}
