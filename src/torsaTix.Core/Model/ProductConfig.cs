using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace torsaTix.Model
{
    /// <summary>
    /// A product's configuration: built in for every known product, and read from the Firmware/*.json files beside the program.
    /// </summary>
    public class ProductConfig
    {
        public static readonly Dictionary<ProductId, ProductConfig> ProductConfigs =
            Enum.GetValues<ProductId>().Distinct().ToDictionary(id => id, id => new ProductConfig { PN = (int)id });

        /// <summary>Product number (the ProductId value).</summary>
        public int PN { get; set; }

        public static ProductConfig FromJson(string json)
        {
            return JsonSerializer.Deserialize<ProductConfig>(json);
        }
    }
}
