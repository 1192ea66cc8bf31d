/// <summary>
/// Bucket and API key pair; PlayerData builds avatar image URLs from avatar.bucket.
/// </summary>
public class GoogleCloudCredetials
{
	public static GoogleCloudCredetials generic;
	public static GoogleCloudCredetials avatar;
	public static GoogleCloudCredetials single;
	
	public string bucket;
	public string apikey;
}
