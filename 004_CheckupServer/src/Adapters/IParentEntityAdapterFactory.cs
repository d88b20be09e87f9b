using Checkup.Core.Entities.Interfaces;

namespace Checkup.Server.Adapters
{
    /// <summary>
    /// CheckUp 모델과 관련된 Parent 엔터티 <see cref="ParentEntityAdapter{TEntity, TPrimaryKey}"/>를 얻는 계약
    /// </summary>
    public interface IParentEntityAdapterFactory
    {
        /// <summary>
        /// <see cref="ParentEntityAdapter{TEntity, TPrimaryKey}"/>
        /// </summary>
        public ParentEntityAdapter<TEntity, TPrimaryKey> Get<TEntity, TPrimaryKey>() where TEntity : class, IEntity<TPrimaryKey>;
    }
}
