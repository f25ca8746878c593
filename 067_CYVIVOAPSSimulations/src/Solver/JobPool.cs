/*
 * Holds jobs keyed by ID and walks the precedence links between them. Jobs enter through AddJob or
 * Copy. UpdateJobRelation rebuilds the preposition and postposition links over every pooled job.
 * The lookup methods then read those links from each Job to gather its direct predecessors, its
 * direct successors or its whole connected group. ClearMemoryData releases the jobs and leaves the
 * pool without a dictionary.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver
{
    public class JobPool
    {
        /// <summary>
        /// 排程使用_缺料任務暫放(外部資料)
        /// </summary>
        public Dictionary<String, Job> DicJob { get; set; }
        public JobPool()
        {
            DicJob = new Dictionary<string, Job>();
        }

        /// <summary>
        /// The first job registered under an ID is kept, and a later job with the same ID is
        /// ignored rather than swapped in. With isUpdateRelation true, the links of every pooled
        /// job are rebuilt, not just this one's.
        /// </summary>
        public void AddJob(Job job, Boolean isUpdateRelation = false)
        {
            if (DicJob.ContainsKey(job.ID) == false)
            {
                DicJob[job.ID] = job;
            }
            if (isUpdateRelation) UpdateJobRelation();
        }

        /// <summary>
        /// Removing an absent ID does nothing. The other jobs' link maps are not touched unless
        /// isUpdateRelation is true, so they may still list the removed job until a rebuild.
        /// </summary>
        public void RemoveJob(Job job, Boolean isUpdateRelation = false)
        {
            DicJob.Remove(job.ID);
            if (isUpdateRelation) UpdateJobRelation();
        }

        public Boolean Contains(String jobId)
        {
            return DicJob.ContainsKey(jobId);
        }

        /// <summary>
        /// Replaces the contents with new Job objects filled by Job.Copy from each source job, and
        /// a null source leaves the pool empty. Jobs are added without rebuilding links, so call
        /// UpdateJobRelation afterwards when the link lookups are needed.
        /// </summary>
        public void Copy(JobPool sourceJobPool)
        {
            DicJob.Clear();
            if (sourceJobPool != null)
            {
                foreach (var entryDicJob in sourceJobPool.DicJob)
                {
                    Job job = new Job();
                    job.Copy(entryDicJob.Value);
                    AddJob(job);
                }               
            }
        }
        /// <summary>
        /// Rebuilds the links across the whole current job set in one pass, so it belongs after all
        /// additions or removals in a batch.
        /// </summary>
        public void UpdateJobRelation()
        {
            BaseTaskRelationHandle taskRelationHandle = new BaseTaskRelationHandle();
            taskRelationHandle.UpdateTaskRelation<JobDetail,ProductionTaskSubRes,Job>(DicJob.Values.ToList());        
        }
        /// <summary>
        /// Flattens the job's preposition map into one list, so a job stored under several keys
        /// appears more than once.
        /// </summary>
        public List<Job> GetPrepositionJobs(Job tp)
        {
            return tp.PrepositionRelationTasks.Values.SelectMany(p => p).ToList();
        }

        public List<Job> GetPostpositionJobs(Job tp)
        {
            return tp.PostpositionRelationTasks.Values.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// 取得指定任務,涉及的所有任務(關聯任務)
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public List<Job> GetAboutAllJob(Job job)
        {
            // The visited map is seeded with the job itself, so the recursion never re-adds it.
            // Example with links A→B→C: starting at B adds A through B's prepositions, then C
            // through B's postpositions, and returns A, B and C.
            Dictionary<String, Job> dicJobs = new Dictionary<string, Job>();
            dicJobs.Add(job.ID, job);
            //合併job相關任務
            GetAboutAllJob(job, dicJobs);
            return dicJobs.Values.ToList();
        }
        /// <summary>
        /// 取得指定任務,涉及的所有任務(關聯任務)
        /// </summary>
        /// <param name="job"></param>
        /// <param name="dicJobs"></param>
        protected void GetAboutAllJob(Job job, Dictionary<String, Job> dicJobs)
        {
            //合併job相關任務
            List<Job> prepositionJobs = GetPrepositionJobs(job);
            // The visited check before each recursive call keeps cycles in the links from
            // recursing forever. Recursion depth grows with the longest chain walked.
            foreach (var prepositionJob in prepositionJobs)
            {
                //尚未有此任務
                if (dicJobs.ContainsKey(prepositionJob.ID) == false)
                {
                    //記錄此任務
                    dicJobs.Add(prepositionJob.ID, prepositionJob);
                    //依此任務,在執行一次取得更相關任務
                    GetAboutAllJob(prepositionJob, dicJobs);
                }
            }
            //合併job相關任務
            List<Job> postpositionJobs = GetPostpositionJobs(job);
            // Successors are walked the same way, so the result spans both directions. It also
            // reaches jobs linked only through others, such as a sibling that shares a
            // predecessor.
            foreach (var postpositionJob in postpositionJobs)
            {
                //尚未有此任務
                if (dicJobs.ContainsKey(postpositionJob.ID) == false)
                {
                    //記錄此任務
                    dicJobs.Add(postpositionJob.ID, postpositionJob);
                    //依此任務,在執行一次取得更相關任務
                    GetAboutAllJob(postpositionJob, dicJobs);
                }
            }
        }
        /// <summary>
        /// 清空記憶體資料
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Afterwards DicJob is null, so other members would fail on it. A second call is
            // skipped by this null check.
            if(this.DicJob != null)
            {
                this.DicJob.Values.ForEach(p => p.ClearMemoryData());
                this.DicJob.Clear();
                this.DicJob = null;
            }
        }
    }
}
