using Intuit.FENRIZA.ScreenShare.Interfaces;

namespace Intuit.FENRIZA.ScreenShare.Helpers
{
    /// <summary>
    /// Product configuration handed in by the host product.
    /// </summary>
    public class ProductConfig : IProductConfig
    {
        public string TaxYear { get; set; }
        public string Environment { get; set; }
        public string ProductName { get; set; }
        public string Guid { get; set; }
    }
}
