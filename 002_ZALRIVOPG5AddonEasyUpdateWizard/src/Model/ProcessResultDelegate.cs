/*
 * Declares a callback signature that receives an integer error code.
 */
namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.Model
{
    public delegate void ProcessResultDelegate(int errorCode);

}
