/*
 * Shared enumerations: wizard pages numbered 0 to 4, release types, and password strength levels
 * from Required up to VeryStrong.
 */
namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    public enum Pages
    {
        Device = 0,
        Source = 1,
        Target = 2,
        Generate = 3,
        Result = 4
    }

    public enum ReleaseType
    {
        Intern = 0,
        Final,
        Service,
        Beta
    }

    public enum PasswordStrength
    {
        Required = 0,
        VeryWeak,
        Weak,
        Good,
        Strong,
        VeryStrong,
    }
}
