/*
 * Base of every mapped table class. ObjectState tells the repository how to attach the entity to
 * the data context; it is not a column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Infrastructure
{
    public abstract class Entity
    {
        [NotMapped]
        public ObjectState ObjectState { get; set; }
    }
}
