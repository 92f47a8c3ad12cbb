/*
 * Serializable data holder that AdminRepository fills from log_admins rows and writes back, one
 * property per column.
 */
using Ralrotix.Utility;
using System;
namespace Ralrotix.Log.Entities
{
    [Serializable]
    public  class AdminEntity
    {
            
        public int AdminID{get;set;}

        public int UserID{get;set;}

        public ContentEnum.ContentTypeEnum AdminType{get;set;}

        public string OperationContent{get;set;}

        public DateTime CreatedTime{get;set;}

    }
}
