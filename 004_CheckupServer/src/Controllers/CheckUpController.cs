/*
 * Serves visits under api/checkup through the generic parent base keyed by int, changing only how
 * an incoming VisitDto becomes a Visit entity before it is stored.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Models;
using Checkup.Server.Adapters;
using Checkup.Server.Controllers.Operations.Abstract;
using Checkup.Server.Databases;
using Mapster;
using Microsoft.AspNetCore.Mvc;

namespace Checkup.Server.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class CheckUpController : ParentControllerBase<Visit, VisitDto, int>
    {
        public CheckUpController(IParentEntityAdapterFactory factory) : base(factory)
        { }

        /// <summary>
        /// Id 0 marks a new visit. It gets fresh empty personal, occupational,
        /// physical-examination, task and report records, replacing anything the DTO mapped there,
        /// so those children exist from creation; an existing visit maps unchanged.
        /// </summary>
        protected override Visit InsertOrUpdateAdaptationOverride(VisitDto dto)
        {
            if (dto.Id == 0)
            {
                var entity = dto.Adapt<Visit>();
                entity.PersonalInformation = new PersonalInformation();
                entity.OccupationalInformation = new OccupationalInformation();
                entity.PhysicalExamination = new PhysicalExamination();
                entity.SelectedTasks = new SelectedTaskData();
                entity.Report = new ReportData();
                return entity;
            }

            return dto.Adapt<Visit>();
        }
    }
}
