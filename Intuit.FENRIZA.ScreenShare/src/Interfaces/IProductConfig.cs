/*
 * Declares settable tax year, environment, product name and identifier strings describing the
 * hosting product.
 */
using Microsoft.Win32;
namespace Intuit.FENRIZA.ScreenShare.Interfaces
{
    public interface IProductConfig
    {
        string TaxYear { get; set; }
        string Environment { get; set; }
        string ProductName { get; set; }
        string Guid { get; set; }
    }
}
