
/*
 * Plain holder for a format's id, name, type strings and sell type.
 */
namespace PlayerOOB.Data
{
	public class ExtendedDataFormat
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string[] Types { get; set; }
        public string SellType { get; set; }
    }
}
