/*
 * Fetches workplaces through BaseDomain's Get and Post helpers, using request paths on the
 * check-in service. Get picks a lookup from the scanned code type: official DUC with create,
 * original DUC, or short code. For any other type Get does nothing, and the callback never runs.
 */
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using System;
using System.Collections.Generic;

namespace Checkinatwork.Mobile.Domain
{
    public class WorkPlaceDomain : BaseDomain
    {
        #region public methods

        public static void Get(Action<WorkPlace> resultCallback, Code code)
        {
            // The casts rely on CodeExtractor's pairing of types and classes: WorkPlaceCode for
            // the official and original types, and ShortCode for the short-code type.
            switch (code.CodeType)
            {
                case CodeType.WorkPlaceOfficial:
                    GetByDUCWithCreate(resultCallback, ((WorkPlaceCode)code).DUC);
                    break;

                case CodeType.WorkPlaceOriginal:
                    GetByDUC(resultCallback, ((WorkPlaceCode)code).DUC);
                    break;

                case CodeType.WorkPlaceShortCode:
                    GetByShortCode(resultCallback, ((ShortCode)code).Code);
                    break;

                default:
                    break;
            }
        }

        public static void GetByDUCWithCreate(Action<WorkPlace> resultCallback, string duc)
        {
            Get<WorkPlace>(string.Format("api/ciaw/v1/workplace/byducwithcreate/?duc={0}", duc), resultCallback);
        }

        public static void GetPermitted(PagingFilter filter, Guid? user, int searchId, Action<PagedList<WorkPlace>, int> resultCallback)
        {
            // A null user sends an empty "user=" value. searchId is passed back unchanged so the
            // caller can match results to the search that started them.
            Post<PagedList<WorkPlace>>("/api/ciaw/v1/workplace/getpermitted?user=" + (user.HasValue ? user.ToString() : null), filter, list =>
           {
               resultCallback(list, searchId);
           }, false);
        }

        public static void GetByDUC(Action<WorkPlace> resultCallback, string duc)
        {
            Get<WorkPlace>(string.Format("api/ciaw/v1/byduc/?duc={0}", duc), resultCallback);
        }

        public static void GetByShortCode(Action<WorkPlace> resultCallback, string shortCode)
        {
            Get<WorkPlace>(string.Format("api/ciaw/v1/workplace/byshortcode/?shortcode={0}", shortCode), resultCallback);
        }

        public static void GetAll(Action<List<WorkPlace>> resultCallback)
        {
            Get<List<WorkPlace>>("api/ciaw/v1/workplace/list", resultCallback);
        }

        public static void ValidateDUC(string duc, Action<WorkPlace> callback)
        {
            Get<WorkPlace>("api/ciaw/v1/workplace/validate?duc=" + duc, callback);
        }

        #endregion public methods
    }
}
