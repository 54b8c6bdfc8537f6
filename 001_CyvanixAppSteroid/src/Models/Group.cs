/*
 * Holds chat groups parsed from JSON and can fill a group's member list from a paged server call.
 * ParseJson and ParseJsonGroupList hand each group object to ParseGroupDictionary, which also
 * parses the latest message and the embedded "members" array into MessageMembers. FetchMembers
 * separately pages through FASGroup.GetGroupMemberList starting at page 1. It adds each member to
 * Members through Addmember, which skips ids already present, and calls the callback once at the
 * end. Parsing fills only MessageMembers and fetching fills only Members, so the two lists are
 * independent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class Group
    {
        private DateTime _createdAt;

        /// <summary>
        /// Starts empty, so Addmember can iterate it before any fetch.
        /// </summary>
        private IList<Member> members = new List<Member>();

        private bool _subscribed;

        public Group()
        {
        }

        public static readonly int NameMaxLength = 255;

        public static readonly int MemberMaxCount = 100;

        public string Id { get; protected set; }

        protected DateTime CreatedAt { set { _createdAt = value; } }

        public DateTime UpdatedAt { get; protected set; }

        protected bool Subscribed { set { _subscribed = value; } }

        public string Name { get; set; }

        public uint MembersCount { get; set; }

        /// <summary>
        /// The setter accepts null, so FetchMembers replaces a null list before adding to it.
        /// </summary>
        public IList<Member> Members {
            get {
                return members;
            }
            set {
                members = value;
            }
        }

        public bool Pair { get; protected set; }

        public GroupMessage LatestMessage { set; get; }

        public IList<Member> MessageMembers { get; protected set; }

        public static Group ParseJson(string json, out Error error)
        {
            Group group = null;
            try {

                var jsonObject = (IDictionary)Json.Deserialize(json);

                // JSONレスポンスがエラーの場合
                if (jsonObject.Contains("error")) {
                    group = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                group = ParseGroupDictionary(jsonObject, out error);
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        UnityEngine.Debug.LogError(json);
                    }
                    return null;
                }

                return group;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        // グループをパース
        public static Group ParseGroupDictionary(IDictionary dict, out Error error)
        {
            // グループにパース
            var groupObject = new Group();
            try {

                // Keys are copied only when present. A wrong type or a bad date throws and returns
                // null with InvalidJson.
                if (dict.Contains("pair")) groupObject.Pair = (bool)dict["pair"];
                if (dict.Contains("id")) groupObject.Id = (string)dict["id"];
                if (dict.Contains("created_at")) groupObject.CreatedAt = System.DateTime.Parse((string)dict["created_at"]);
                if (dict.Contains("updated_at")) groupObject.UpdatedAt = System.DateTime.Parse((string)dict["updated_at"]);
                if (dict.Contains("subscribed")) groupObject.Subscribed = (bool)dict["subscribed"];
                if (dict.Contains("name")) groupObject.Name = (string)dict["name"];
                if (dict.Contains("members_count")) groupObject.MembersCount = (uint)(long)dict["members_count"];
                // An error from parsing the latest message is not checked here; the reset below
                // overwrites it.
                if (dict.Contains("latest_message")) groupObject.LatestMessage = GroupMessage.ParseGroupMessageDictionary((IDictionary)dict["latest_message"], out error);


                // メンバーリストをパース
                groupObject.MessageMembers = new List<Member>();
                // MessageMembers is a fresh list on every successful parse, and stays empty when
                // "members" is absent.
                if (dict.Contains("members")) {
                    var memberJsonList = (IList)dict["members"];
                    foreach (IDictionary memberDict in memberJsonList) {
                        var member = Member.ParseMemberDictionary(memberDict, out error);
                        // Members that fail to parse are skipped rather than failing the group.
                        // For example, three entries with one bad one give two members and no
                        // error.
                        if (error == null) {
                            groupObject.MessageMembers.Add(member);
                        }
                    }
                }

                // 成功終了
                error = null;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }

            return groupObject;
        }

        // グループ一覧にパースする
        public static bool ParseJsonGroupList(string json, out IList<Group> groups, out ListMeta meta, out Error error)
        {

            groups = new List<Group>();
            meta = null;

            try {

                var jsonObject = Json.Deserialize(json);

                IDictionary jsonDictionary = null;
                IList jsonList = null;

                // Only generic Dictionary and List results are expected. Anything else throws and
                // is reported as InvalidJson.
                var jsonType = jsonObject.GetType().GetGenericTypeDefinition();

                if (jsonType == typeof(Dictionary<,>)) {
                    // ハッシュ形式の場合
                    jsonDictionary = (IDictionary)jsonObject;
                    if (jsonDictionary.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)jsonDictionary["meta"], out error);
                    }
                    if (jsonDictionary.Contains("groups")) {
                        jsonList = (IList)jsonDictionary["groups"];
                    }
                } else if (jsonType == typeof(List<>)) {
                    // リスト形式の場合
                    jsonList = (IList)jsonObject;
                }

                // パース
                foreach (IDictionary groupDict in jsonList) {
                    // An element with an "error" key turns the whole reply into one Error and
                    // empties the list. A missing "groups" key leaves jsonList null, so the loop
                    // throws into the catch.
                    if (groupDict.Contains("error")) {
                        groups.Clear();
                        error = Error.ParseJson(json);
                        return false;

                    }
                    var group = ParseGroupDictionary(groupDict, out error);
                    if (error != null) {
                        groups.Clear();
                        return false;
                    }
                    groups.Add(group);
                }

                // Clears any error from the meta parse.
                error = null;
                return true;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }

        /// <summary>
        /// Existing Members are kept, so repeated fetches merge rather than replace the list. The
        /// duplicate check in Addmember prevents double entries.
        /// </summary>
        public void FetchMembers(Action<Error> callback) {
            if (Members == null) {
                Members = new List<Member>();
            }
            GetGroupMemberList(1, callback);
        }

        private void GetGroupMemberList(uint page, Action<Error> callback) {
            // Each page's response requests the next page, so pages are fetched one after another.
            // If NextPage is 2, then 3, then absent, three requests run and the callback fires
            // once with a null error. An error on any page stops the chain and passes that error
            // on; members from earlier pages stay in Members.
            FASGroup.GetGroupMemberList(Id, page, (members, meta, error) => {
                if (error == null) {
                    foreach (var m in members) {
                        Addmember(m);
                    }
                    // NextPage is nullable; its value is cast to uint for the next request.
                    if (meta.NextPage.HasValue) {
                        GetGroupMemberList((uint)meta.NextPage, callback);
                    } else {
                        callback(error);
                    }
                } else {
                    callback(error);
                }
            });
        }

        private void Addmember(Member member) {
            bool isSame = false;
            // A linear search by Id, so adding n members one by one costs on the order of n
            // squared comparisons.
            foreach (var m in Members) {
                if (member.Id == m.Id) {
                    isSame = true;
                    break;
                }
            }
            if (!isSame) {
                Members.Add(member);
            }
        }
    }
}
