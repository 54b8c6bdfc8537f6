/*
 * Maps server replies that describe accounts by id, provider and uid onto SnsAccount objects, one
 * from a JSON object or several from a JSON array. Each entry is copied field by field as strings,
 * with created_at and updated_at kept as raw text rather than parsed dates. Error replies go to
 * Error.ParseJson, and exceptions inside the try produce an InvalidJson Error with a null result.
 */
using System;
using Cyvanix.AppSteroid.Util;
using System.Collections;
using System.Collections.Generic;

namespace Cyvanix.AppSteroid.Models
{
    public class SnsAccount
    {
        public static readonly int UidMaxLength;

        public string Id { get; set; }

        public string Provider { get; set; }

        public string Uid { get; set; }

        public string CreatedAt { get; set; }

        public string UpdatedAt  { get; set; }

        public static SnsAccount ParseJson(string json, out Error error)
        {
            // Deserializing runs before the try, so an exception thrown by Json.Deserialize
            // reaches the caller instead of becoming an InvalidJson Error.
            IDictionary dict = (IDictionary)Json.Deserialize(json);

            try
            {
                if (dict["error"] != null)
                {
                    error = Error.ParseJson(json);
                    return null;
                }            
                    
                SnsAccount a = new SnsAccount();
                // Each field is a direct string cast, so a value of another JSON type throws and
                // the account fails as InvalidJson.
                a.Id        = (string)dict["id"];
                a.Provider  = (string)dict["provider"];
                a.Uid       = (string)dict["uid"];
                a.CreatedAt = (string)dict["created_at"];
                a.UpdatedAt = (string)dict["updated_at"];
                error = null;
                return a;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static List<SnsAccount> ParseJsonSnsAccountList(string json, out Error error)
        {
                    
            // A reply that is not a JSON array, such as an error object, gives a null list, which
            // the loop below turns into an InvalidJson error.
            IList list = Json.Deserialize(json) as IList;

            List<SnsAccount> sns = new List<SnsAccount>();
            try
            {
                foreach(IDictionary dict in list)
                {
                    // An error entry anywhere in the array discards the accounts read so far. The
                    // method then returns null with the Error parsed from the whole reply.
                    if (dict["error"] != null)
                    {
                        sns = null;
                        error = Error.ParseJson(json);
                        return sns;
                    }
                            
                    SnsAccount a= new SnsAccount();
                    a.Id        = (string)dict["id"];
                    a.Provider  = (string)dict["provider"];
                    a.Uid       = (string)dict["uid"];
                    a.CreatedAt = (string)dict["created_at"];
                    a.UpdatedAt = (string)dict["updated_at"];
                    sns.Add(a);
                }
                error = null;
                return sns;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }
    }
}
