/*
 * Holds product registration fields that Newtonsoft.Json maps to snake_case JSON keys. Each
 * property defaults to an empty string, so serializing a fresh instance writes empty strings
 * rather than nulls.
 */
using Newtonsoft.Json;

namespace RenneVan
{
	public class ProductRegistration
	{
		/// <summary>
		/// Each JsonProperty name sets the JSON key for both writing and reading.
		/// </summary>
		[JsonProperty(PropertyName="title")]
		public string Title { get; set; } = "";

		[JsonProperty(PropertyName="description")]
		public string Description { get; set; } = "";

		[JsonProperty(PropertyName="product_code_name")]
		public string ProductCodeName { get; set; } = "";

		[JsonProperty(PropertyName="product_version")]
		public string ProductVersion { get; set; } = "";

		[JsonProperty(PropertyName="tag_item")]
		public string TagItem { get; set; } = "";
		

		[JsonProperty(PropertyName="activation")]
		public string Activation { get; set; } = "";

		[JsonProperty(PropertyName="user_email")]
		public string UserEmail { get; set; } = "";

		[JsonProperty(PropertyName="user_name")]
		public string UserName { get; set; } = "";
	}
}
