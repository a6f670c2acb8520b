/*
 * Client-side singleton that passes custom data reads and writes to the registered custom data
 * repository. It also maps between client models and repository DTOs in both directions, through
 * the Create*Dto and Create*Response helpers. Each public method hands a lambda to Process, which
 * runs it on the default thread-pool scheduler, so callers get a Task. Process looks up the
 * repository on every call. A missing repository or a repository exception is logged and turns
 * into a default result, so the task completes with null rather than faulting.
 */
using System;
using Scout.Infrastructure.Repositories;
using System.Threading.Tasks;
using System.Threading;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class CustomDataModel
    {
        /// <summary>
        /// Lazy creates one shared instance on first access to Instance; its default mode is
        /// thread-safe.
        /// </summary>
        private static readonly Lazy<CustomDataModel> InstanceFactory = new Lazy<CustomDataModel>(() => new CustomDataModel());

        public static CustomDataModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        private CustomDataModel()
        {
        }

        /// <summary>
        /// Runs processMethod against the current repository inside a task, logging any exception
        /// it throws. If the repository is missing or processMethod fails, fallbackMethod is tried
        /// with the same logging. If there is no fallback or it also fails, the task yields
        /// default(TOut), which is null for every response type used here. No caller in this class
        /// passes a fallback.
        /// </summary>
        private Task<TOut> Process<TOut>(Func<ICustomDataRepository, TOut> processMethod,
             Func<TOut> fallbackMethod = null)
        {
            // Passing TaskScheduler.Default explicitly keeps the work on the thread pool rather
            // than on whatever TaskScheduler.Current is at the call site.
            return Task<TOut>.Factory.StartNew(() =>
            {
                // The repository is fetched inside the task on each call, so a repository that is
                // registered or replaced later is picked up.
                var repository = GetRepository();
                if (repository != null && processMethod != null)
                {
                    try
                    {
                        return processMethod(repository);
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                return default(TOut);
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Process handles a null result here by skipping straight to the fallback.
        /// </summary>
        private static ICustomDataRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<ICustomDataRepository>();
        }

        /// <summary>
        /// The task result is null when the repository returns no DTO or when no repository is
        /// available.
        /// </summary>
        public Task<CustomDataResponse> GetCustomData(CustomDataRequest request)
        {
            return Process(repository =>
            {
                return CreateCustomDataResponse(repository.GetCustomData(request));
            });
        }

        public Task<CustomDataResponse[]> GetCustomDataCollection(CustomDataCollectionRequest request)
        {
            return Process(repository =>
            {
                return CreateCustomDataResponseCollection(repository.GetCustomDataCollection(request));
            });
        }

        /// <summary>
        /// The DTO carries type, object id, object type and data; CustomDataId is not among the
        /// values sent.
        /// </summary>
        public Task<ObjectIdResponse> CreateCustomData(CustomData customData)
        {
            return Process(repository =>
            {
                return repository.CreateCustomData(CreateCustomDataDto(customData));
            });
        }

        public Task<ObjectOperationResponse> UpdateCustomData(CustomData customData)
        {
            return Process(repository =>
            {
                return repository.UpdateCustomData(CreateCustomDataDto(customData));
            });
        }

        /// <summary>
        /// Null items in the input collection are dropped by CreateCustomDataCollectionDto before
        /// the repository sees them.
        /// </summary>
        public Task<ObjectOperationResponse> MassUpdateCustomData(CustomDataCollection customDataCollection)
        {
            return Process(repository =>
            {
                return repository.MassUpdateCustomData(CreateCustomDataCollectionDto(customDataCollection));
            });
        }

        public Task<ObjectOperationResponse> MassUpdateDifferentCustomData(DifferentCustomDataCollection customDataCollection)
        {
           return Process(repository =>
           {
               // A null or empty request gives a failed ObjectOperationResponse without calling
               // the repository. This check runs inside Process, so when no repository is
               // available the task yields null instead.
               return (customDataCollection == null 
                    || customDataCollection.CustomDatas == null 
                    || customDataCollection.CustomDatas.Length == 0) 
                    ? new ObjectOperationResponse(false) 
                    : repository.MassUpdateDifferentCustomData(CreateDifferentCustomDataCollectionDto(customDataCollection));
           });
        }

        public Task<ObjectOperationResponse> DeleteCustomData(CustomDataRequest request)
        {
            return Process(repository =>
            {
                return repository.DeleteCustomData(request);
            });
        }

        /// <summary>
        /// A null DTO maps to a null response, which GetCustomData then returns as its result.
        /// </summary>
        private CustomDataResponse CreateCustomDataResponse(CustomDataDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // CustomDataId is not among the copied values, so it keeps its default of 0.
            return new CustomDataResponse()
            {
                CustomData = new CustomData()
                {
                    CustomDataType = dto.CustomDataType,
                    DomainObjectId = dto.DomainObjectId,
                    DomainObjectType = dto.DomainObjectType,
                    Data = dto.Data
                },
                ErrorCode = dto.ErrorCode                
            };
        }

        /// <summary>
        /// The custom data and domain object types come from the enclosing collection, because the
        /// item supplies only the object id, data and error code here.
        /// </summary>
        private CustomDataResponse CreateCustomDataResponse(CustomDataCollectionDtoItem collectionDtoItem, Guid customDtaType, Guid domainObjectType)
        {
            if (collectionDtoItem == null)
            {
                return null;
            }

            return new CustomDataResponse()
            {
                CustomData = new CustomData()
                {
                    CustomDataType = customDtaType,
                    DomainObjectType = domainObjectType,
                    DomainObjectId = collectionDtoItem.DomainObjectId,
                    Data = collectionDtoItem.Data,
                },
                ErrorCode = collectionDtoItem.ErrorCode
            };
        }

        /// <summary>
        /// Returns null when the DTO or its array is null. Null items are skipped, so the result
        /// can be shorter than the input: [a, null, b] gives two responses, for a and b in that
        /// order.
        /// </summary>
        private CustomDataResponse[] CreateCustomDataResponseCollection(CustomDataCollectionDto collectionDto)
        {
            if (collectionDto == null || collectionDto.CustomDataCollection == null)
                return null;
            var customDataType = collectionDto.CustomDataType;
            var domainObjectType = collectionDto.DomainObjectType;

            var result = new System.Collections.Generic.List<CustomDataResponse>(collectionDto.CustomDataCollection.Length);
            foreach (var collectionDtoItem in collectionDto.CustomDataCollection)
            {
                if (collectionDtoItem == null)
                {
                    continue;
                }

                result.Add(CreateCustomDataResponse(collectionDtoItem, customDataType, domainObjectType));
            }

            return result.ToArray();
        }

        /// <summary>
        /// A null model maps to a null DTO, which the repository call then receives as is.
        /// </summary>
        private CustomDataDto CreateCustomDataDto(CustomData viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            return new CustomDataDto()
            {
                CustomDataType = viewModel.CustomDataType,
                DomainObjectId = viewModel.DomainObjectId,
                DomainObjectType = viewModel.DomainObjectType,
                Data = viewModel.Data
            };
        }

        /// <summary>
        /// A null collection or a null item array gives null. Null items are skipped, so positions
        /// in the DTO array need not match the input.
        /// </summary>
        private CustomDataCollectionDto CreateCustomDataCollectionDto(CustomDataCollection customDataCollection)
        {
            if (customDataCollection == null || customDataCollection.CustomData == null)
            {
                return null;
            }

            var result = new System.Collections.Generic.List<CustomDataCollectionDtoItem>(customDataCollection.CustomData.Length);
            foreach (var customDataCollectionItem in customDataCollection.CustomData)
            {
                if (customDataCollectionItem == null)
                {
                    continue;
                }

                result.Add(CreateCustomDataDtoItem(customDataCollectionItem));
            }

            return new CustomDataCollectionDto()
            {
                CustomDataType = customDataCollection.CustomDataType,
                DomainObjectType = customDataCollection.DomainObjectType,
                CustomDataCollection = result.ToArray()
            };
        }

        /// <summary>
        /// Unlike the collection DTO, this keeps positions: each input slot i maps to dtos[i], and
        /// a null record becomes a null DTO instead of being removed. A null input array is passed
        /// on as a DTO with a null array.
        /// </summary>
        private DifferentCustomDataCollectionDto CreateDifferentCustomDataCollectionDto(DifferentCustomDataCollection customDataCollection)
        {
            if (customDataCollection == null)
            {
                return null;
            }

            if (customDataCollection.CustomDatas == null)
                return new DifferentCustomDataCollectionDto { CustomDatas = null };
            var length = customDataCollection.CustomDatas.Length;
            var dtos = new CustomDataDto[length];
            for (var i = 0; i < length; i++)
                dtos[i] = CreateCustomDataDto(customDataCollection.CustomDatas[i]);

            return new DifferentCustomDataCollectionDto { CustomDatas = dtos };
        }

        /// <summary>
        /// Copies only the object id and data; the type Guids travel on the collection DTO.
        /// </summary>
        private CustomDataCollectionDtoItem CreateCustomDataDtoItem(CustomDataCollectionItem collectionItem)
        {
            if (collectionItem == null)
            {
                return null;
            }

            return new CustomDataCollectionDtoItem()
            {
                DomainObjectId = collectionItem.DomainObjectId,
                Data = collectionItem.Data                
            };
        }
    }
}
