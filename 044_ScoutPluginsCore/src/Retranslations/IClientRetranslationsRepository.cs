/*
 * Declares client calls for retranslations: list all of them or get one by id; create, update and
 * delete them; start and stop one; read its assigned terminal ids and custom serial ids; and read
 * the status of every retranslator. Calls that take an ObjectIdRequest address a single
 * retranslation by its id.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Retranslations
{
    public interface IClientRetranslationsRepository :
        IRepository
    {
        RetranslationPreviewDtoCollection GetAllRetranslations();

        RetranslationPreviewDto GetRetranslation(ObjectIdRequest retranslationId);

        ObjectIdResponse CreateRetranslation(RetranslationCreationRequest request);

        ObjectOperationResponse UpdateRetranslation(RetranslationUpdateRequest request);

        ObjectOperationResponse DeleteRetranslation(ObjectIdRequest retranslationId);

        ObjectOperationResponse StartRetranslation(ObjectIdRequest retranslationId);

        ObjectOperationResponse StopRetranslation(ObjectIdRequest retranslationId);

        TerminalIdsCollection GetRetranslationAssignedTerminalIds(ObjectIdRequest retranslationId);

        RetranslationCustomSerialIdDtosCollection GetRetranslationCustomSerialIds(ObjectIdRequest retranslationId);


        RetranslatorStatusDtosCollection GetAllRetranslatorStatuses();
    }
}
