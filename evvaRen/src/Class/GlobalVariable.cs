/*
 * Holds static state for the whole process: the current ticket, the user role read from it, and
 * the chosen upload kind. InspectHelper reads the role and upload kind to decide how to check a
 * sheet. SetIsFactory must run after GlobalTicket is set, or UserType keeps its default of Shop.
 */
using System;
using _evvaRen.Models;
using System.Configuration;

namespace _evvaRen.Class
{
    public class GlobalVariable
    {        
        public static ApiTicket GlobalTicket = new ApiTicket(); 

        public static UserTypeEnum UserType = UserTypeEnum.Shop;

        public static UploadModel UploadType = new UploadModel();

        public static void SetIsFactory()
        {
            if (GlobalTicket == null)
            {
                UserType = UserTypeEnum.Shop;
            }
            else
            {
                if (!string.IsNullOrEmpty(GlobalTicket.AuthCode))
                {
                    // Decrypts the auth code, turns each "^-^" into a comma and splits on commas,
                    // dropping empty parts. The eighth field (index 7) is parsed as a UserTypeEnum
                    // name or number, so "Factory" or "1" gives Factory. Fewer than eight fields
                    // falls back to Shop, and text that matches no member makes Enum.Parse throw.
                    string input = DESEncrypt.DesDecrypt(GlobalTicket.AuthCode);
                    var roleInfo = input.Replace("^-^", ",").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if(roleInfo.Length>7)
                        UserType = (UserTypeEnum)Enum.Parse(typeof(UserTypeEnum), roleInfo[7]);
                    else
                        UserType= UserTypeEnum.Shop;
                }
                else
                {
                    UserType = UserTypeEnum.Shop;
                }
            }
        }
        /// <summary>
        /// 判断用户是不是工厂端用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private static bool IsFactoryUser(string userId)
        {
            bool result = false;
            if (string.IsNullOrEmpty(userId))
            {
                return result;
            }
            string accounts = System.Configuration.ConfigurationManager.AppSettings["FactoryAccount"];
            string[] accountList = accounts.Split(',');
            foreach (var account in accountList)
            {
                if (account.ToUpper().Equals(userId.ToUpper()))
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
