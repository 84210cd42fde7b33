/*
 * Holds the header written alongside a save: image bytes, an attach record, the product name, and
 * two strings kept only as encrypted bytes. The get and set pairs convert those strings through
 * BinaryLoad, passing productName each time, so productName should be set before writing them.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
namespace CoreSystem
{
	/// <summary>
	/// Game data save set.
	/// </summary>
	[Serializable,DataContract]
	public class GameDataSaveSetHeader
	{
		[DataMember]
		public byte[] image;
		[DataMember]
		public UserSavedataAttach attache;
		[DataMember]
		public byte[] gameSeriale;
		[DataMember]
		public byte[] eqCode;

		[DataMember]
		public string productName;

		public GameDataSaveSetHeader()
		{
			image = null;
			attache = null;
			gameSeriale = null;
			eqCode = null;
			productName = string.Empty;
		}
		public GameDataSaveSetHeader(GameDataSaveSetHeader d)
		{
			// When d is given, its image, gameSeriale and eqCode arrays must all be non-null,
			// since each Length is read; fresh arrays are made so the copy shares no buffers with
			// d.
			if(d!=null)
			{
				image = new byte[d.image.Length];
				Buffer.BlockCopy(d.image, 0, image, 0, d.image.Length);
				attache = new UserSavedataAttach(d.attache);
				gameSeriale = new byte[d.gameSeriale.Length];
				Buffer.BlockCopy(d.gameSeriale, 0, gameSeriale, 0,d.gameSeriale.Length);
				eqCode = new byte[d.eqCode.Length];
				Buffer.BlockCopy(d.eqCode, 0, eqCode, 0,d.eqCode.Length);

				productName=d.productName;
			}
			else
			{
				image = null;
				attache = null;
				gameSeriale = null;
				eqCode = null;
				productName = string.Empty;
			}
		}
		public string Decrypt(byte[] b)
		{
			// Uses the current productName, not the one in effect when the bytes were encrypted.
			return Encoding.UTF8.GetString(BinaryLoad.DecryptBytes(b, productName));
		}
		public byte[] Encrypt(string s)
		{
			return BinaryLoad.EncryptBytes(System.Text.Encoding.UTF8.GetBytes(s), productName);
		}
		public string GetGameSeriale()
		{
			return Decrypt(gameSeriale);
		}
		public void SetGameSeriale(string s)
		{
			gameSeriale = Encrypt(s);
		}
		public string GetEqCode()
		{
			return Decrypt(eqCode);
		}
		public void SetEqCode(string s)
		{
			eqCode = Encrypt(s);
		}
	}
}
