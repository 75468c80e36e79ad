/*
 * Models one level of a configured batch hierarchy as a tree of nodes, each built from a
 * NodeConfig, and exposes child nodes and synthetic BatchID, PhaseID and FilterID tags through
 * INode. Every batch query starts at the root: lookups climb ParentNode to the node with no
 * parent, which clears and fills the shared Area.BatchQuery. Active batch ids are kept when the
 * top batch passes the area filter and, for deeper nodes, when a chain of subbatches matches the
 * configured names, instances and filter values level by level. The synthetic values are derived
 * from batch or step begin and end times, either for the current moment or for evenly spaced
 * historical points. Connection receives every log message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AtBatch21ApplicationInterface;

/// <summary>
/// Represents log platform batch definition. The Node class contains
/// configured log platform names, level, batch id ( Tag ), status . It also 
/// has a list of sub nodes. 
/// </summary>
namespace Cynevel.IP21Batch {
	/// <summary>
	/// Each node owns its child nodes and its synthetic tags. ParentNode links back to the parent,
	/// so the root's query setup and the configuration of any ancestor level can be reached from
	/// any depth.
	/// </summary>
	public class Node :  INode {
		/// <summary>
		/// Null only on the root node. Many private helpers recurse up this link until they reach a
		/// node whose ParentNode is null.
		/// </summary>
		public Node ParentNode;
		/// <summary>
		/// Characteristic name used to read and match batch ids. Queries are built at the root, so
		/// only the root's value takes effect.
		/// </summary>
		public string BatchID;
		/// <summary>
		/// Characteristic name tested in the active batch query built at the root.
		/// </summary>
		public string Status;
		/// <summary>
		/// Compared with the Status characteristic only when Dialect is Standard.
		/// </summary>
		public object StatusValueRunning;
		public object StatusValueFinished;
		public object StatusValueInterrupted;
		/// <summary>
		/// Taken from the configuration, not computed from tree depth. Level walks match this
		/// number against a running level counter in which top-level subbatches are level 1, so
		/// each node's configured level must match its place in the tree.
		/// </summary>
		public int SubLevel;
		/// <summary>
		/// A value above zero requires a subbatch with this exact Instance. Zero or less accepts
		/// any instance.
		/// </summary>
		public int Instance;
		/// <summary>
		/// Characteristic name read from the subbatch at this node's level for the node filter, and
		/// on the root, from the top batch for the area filter. If it is empty, NodeFilter lets
		/// every subbatch through.
		/// </summary>
		public string FilterTag;
		public string FilterCompareValue;
		/// <summary>
		/// FilterCompareValue split on '|'. For example, "A|B" gives {"A","B"}, and a
		/// characteristic value passes when it equals one entry exactly.
		/// </summary>
		public string[] filterCompareValues;
		public bool SyntheticAreaFilterValueIDTag = false;
		public bool SyntheticBatchIDTag = false;

		public Connection Connection {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}

		public string Alias {
			get;
			private set;
		}

		public DialectEnum Dialect {
			get;
			private set;
		}

		public AtBatch21ApplicationInterface.Area Area {
			get;
			private set;
		}

		/// <summary>
		/// Children built in the constructor, in the order of nodeconfig.SubNodes. That order
		/// defines the indexes used by GetNode.
		/// </summary>
		private List<Node> nodes = new List<Node>();
		/// <summary>
		/// Holds at most three synthetic tags, in the order BatchID, PhaseID, FilterID, keeping
		/// only those enabled. GetTag indexes follow this order.
		/// </summary>
		private List<Tag> tags = new List<Tag>();

		/// <summary>
		/// Each entry names a phase and lists its steps. The order of entries and steps sets the
		/// sequence that the phase lookups scan.
		/// </summary>
		public List<PhaseValueConfig> PhaseValues = new List<PhaseValueConfig>();

		char[] delimiterChars = { '|' };

		/// <summary>
		/// Copies the configuration, then builds the whole subtree recursively. Each child receives
		/// this node as parent and the same Connection, Area and Dialect, so one call on the top
		/// config builds the full tree. FilterCompareValue must not be null, because Split is
		/// called on it.
		/// </summary>
		public Node(Node parentnode, Connection connection, AtBatch21ApplicationInterface.Area area, NodeConfig nodeconfig, DialectEnum dialect) {
			Connection = connection;
			Area = area;
			Name = nodeconfig.Name;
			Alias = nodeconfig.Alias;
			Dialect = dialect;
			BatchID = nodeconfig.BatchID;
			Status = nodeconfig.Status;
			StatusValueRunning = nodeconfig.StatusValueRunning;
			StatusValueFinished = nodeconfig.StatusValueFinished;
			StatusValueInterrupted = nodeconfig.StatusValueInterrupted;
			SubLevel = nodeconfig.SubLevel;
			Instance = nodeconfig.Instance;
			FilterTag = nodeconfig.FilterTag;
			FilterCompareValue = nodeconfig.FilterCompareValue;
			// Split once here so the filter checks can compare strings without re-parsing on every
			// query.
			filterCompareValues = FilterCompareValue.Split(delimiterChars);
			SyntheticAreaFilterValueIDTag = nodeconfig.SyntheticAreaFilterValueIDTag;
			SyntheticBatchIDTag = nodeconfig.SyntheticBatchIDTag;
			PhaseValues = nodeconfig.PhaseValues;

			ParentNode = parentnode;

			if( SubLevel == 0 ) {
				Connection.LogMessage ( string.Format ( "Node::Node: Added area node: {0} for level {1}"
				                                        , Name, SubLevel ) );
			} else {
				Connection.LogMessage ( string.Format ( "Node::Node: Added node: {0} for level {1}"
				                                        , Name, SubLevel ) );
			}

			// Children are created before this node's tags, so a tag constructed here sees a node
			// whose subtree is already complete.
			foreach( NodeConfig subnodeConfig in nodeconfig.SubNodes )
				nodes.Add ( new Node ( this, Connection, Area, subnodeConfig, Dialect ) );
			if( SyntheticBatchIDTag )
				tags.Add ( new Tag ( "BatchID", this ) );
			// A PhaseID tag exists whenever at least one phase is configured; no separate flag is
			// needed.
			if( PhaseValues.Count > 0 )
				tags.Add ( new Tag ( "PhaseID", this ) );
			// A FilterID tag is only created on the area level, even if deeper nodes set the flag.
			if( SyntheticAreaFilterValueIDTag && SubLevel == 0 )
				tags.Add ( new Tag ( "FilterID", this ) );

		}

		// INode interface functions

		public string GetName() {
			// A non-empty Alias takes precedence over the configured Name.
			if( String.IsNullOrEmpty ( Alias ) )
				return Name;
			return Alias;
		}

		public int GetNumNodes() {
			return nodes.Count;
		}

		/// <summary>
		/// Index follows the nodes list order; an index out of range throws from the List indexer.
		/// </summary>
		public INode GetNode( int nodeIndex ) {
			return nodes[nodeIndex];
		}

		public int GetNumTags() {
			return tags.Count;
		}

		public ITag GetTag( int tagIndex ) {
			return tags[tagIndex];
		}

		///<summary>Compares values using Equals. Note that if
		///<c>value</c> implements <see cref="IConvertible"/>,
		///and value.GetType() != shouldBe.GetType() then an attempt
		///at conversion is made.</summary>
		private bool AreValuesEqual( object value, object shouldBe ) {
			// When the types differ and value is IConvertible, value is converted to shouldBe's
			// type before Equals. For example, int 1 against double 1.0 converts to 1.0 and
			// compares true. A conversion that throws, such as "abc" to DateTime, is logged and
			// yields false.
			try {
				if( value is IConvertible && value.GetType() != shouldBe.GetType() )
					value = Convert.ChangeType ( value, shouldBe.GetType() );

				return value.Equals ( shouldBe );
			} catch {
				Connection.LogMessage ( String.Format ( "AreValuesEqual threw an exception: value={0} (type {1}) shouldBe={2} (type {3})"
				                                        , value, value.GetType().Name, shouldBe, shouldBe.GetType().Name ) );
				return false;
			}
		}

		/// <summary>
		/// Queries active batches over a zero-length window at the current time, reads each batch's
		/// times, and returns the id of the first batch that has begun but has no end. Returns null
		/// when none qualifies.
		/// </summary>
		public object GetCurrentSyntheticBatchID() {
			//Get current time
			DateTime dateBegin = DateTime.Now;

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticBatchID: Trying to get active batch between {0} and {1}", dateBegin, dateBegin ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateBegin );

			// One times entry per batch id, at the same index, so batches[i] and batchtimes[i]
			// describe the same batch.
			BatchTimes[] batchtimes = new BatchTimes[batches.Length];

			for( int lcv = 0; lcv < batches.Length; lcv++ )
				batchtimes[lcv] = GetBatchTimes ( batches[lcv], dateBegin );

			//Find batch
			for( int i = 0; i < batchtimes.Length; i++ ) {
				Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticBatchID: Check batch: {0} Start: {1} End: {2}", batches[i], batchtimes[i].begin, batchtimes[i].end ) );
				// Running means begin is set and end is still DateTime.MinValue. For example,
				// begin 08:00 with end MinValue is returned, while begin 08:00 with end 09:00 is
				// skipped.
				if( batchtimes[i].begin != DateTime.MinValue && batchtimes[i].end == DateTime.MinValue ) {
					//This is the batch
					return batches[i];
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticBatchID: Return empty string" ) );
			return null;
		}

		/// <summary>
		/// Samples numObservations points starting at beginParameter converted to local time and
		/// spaced by interval. For each point it stores the id of the first batch whose time span
		/// covers it; points with no covering batch stay null.
		/// </summary>
		public object[] GetHistoricalSyntheticBatchID( DateTime beginParameter, TimeSpan interval, int numObservations ) {
			DateTime dateBegin = beginParameter.ToLocalTime();
			// Last sample time. For example, begin 10:00, a 60 s interval and 5 observations give
			// points 10:00 to 10:04, so dateEnd is 10:04. With 0 observations, dateEnd falls one
			// interval before begin and the result array is empty.
			DateTime dateEnd = dateBegin.AddSeconds ( interval.TotalSeconds * ( numObservations - 1 ) );

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticBatchID: Trying to get batches between {0} and {1}", dateBegin, dateEnd ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateEnd );

			BatchTimes[] batchtimes = new BatchTimes[batches.Length];

			for( int lcv = 0; lcv < batches.Length; lcv++ )
				batchtimes[lcv] = GetBatchTimes ( batches[lcv], DateTime.Now );

			object[] values = new object[numObservations];
			for( int i = 0; i < numObservations; i++ ) {
				DateTime dateTime = dateBegin.AddSeconds ( interval.TotalSeconds * i );
				for( int j = 0; j < batchtimes.Length; j++ ) {
					Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticBatchID: Check time: {0} against batch: {1} Start: {2} End: {3} ", dateTime, batches[j], batchtimes[j].begin, batchtimes[j].end ) );
					// The first case is a finished batch with inclusive bounds, begin <= t <= end.
					// The second is a batch without an end, which covers every t from its begin
					// on. For example, a batch from 10:01 to 10:03 covers the samples 10:01, 10:02
					// and 10:03.
					if( ( batchtimes[j].begin != DateTime.MinValue && dateTime >= batchtimes[j].begin && dateTime <= batchtimes[j].end ) ||
					    ( dateTime >= batchtimes[j].begin && batchtimes[j].end == DateTime.MinValue ) ) {
						Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticBatchID: Time point is in the interval of this batch" ) );
						//This is the batch
						values[i] = batches[j];
						// The first covering batch in query order wins when batches overlap.
						break;
					}
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticBatchID: Return data" ) );
			return values;
		}

		/// <summary>
		/// Builds a flat list of step information ordered by batch, then phase, then step. For the
		/// first running batch, it returns the phase name of the first started step of that batch
		/// whose next list entry has not started or belongs to another batch, or of the last list
		/// entry. Returns null if nothing matches.
		/// </summary>
		public object GetCurrentSyntheticPhaseID() {
			//Get current time
			DateTime dateBegin = DateTime.Now;

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Trying to get active batch between {0} and {1}", dateBegin, dateBegin ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateBegin );

			List<StepInformation> stepinformations = new List<StepInformation>();

			BatchTimes[] batchtimes = new BatchTimes[batches.Length];
			for( int n = 0; n < batches.Length; n++ ) {
				//Get batch time
				batchtimes[n] = GetBatchTimes ( batches[n], DateTime.Now );
				//Get step times and store in a list, together with configured Phase Name and current batch name
				foreach( PhaseValueConfig phasevalue in PhaseValues ) {
					string phasename = phasevalue.Name;
					foreach( StepConfig stepconfig in phasevalue.StepConfigs ) {
						string stepname = stepconfig.Name;
						int stepinstance = stepconfig.Instance;

						// Step times are searched one level below this node, as done in
						// GetSubStepTimes.
						BatchTimes steptimes = GetStepTimes ( batches[n], stepname, stepinstance );

						Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: StepInformation - Batch: {0} Phase Name: {1} Step: {2} Instance: {3} Start: {4} End: {5}", batches[n], phasename, stepname, stepinstance, steptimes.begin, steptimes.end ) );

						//Handle use end time as start time
						if( stepconfig.UseEndTimeAsStartTime == true )
							stepinformations.Add ( new StepInformation ( batches[n], phasename, stepname, new BatchTimes ( steptimes.end ), true ) );
						else
							stepinformations.Add ( new StepInformation ( batches[n], phasename, stepname, steptimes, false ) );
					}
				}
			}

			//Find batch
			for( int i = 0; i < batchtimes.Length; i++ ) {
				Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Batch: {0} Start: {1} End: {2} ", batches[i], batchtimes[i].begin, batchtimes[i].end ) );
				// Uses the same running test as GetCurrentSyntheticBatchID: begun, with end still
				// DateTime.MinValue.
				if( batchtimes[i].begin != DateTime.MinValue && batchtimes[i].end == DateTime.MinValue ) {
					//This is the batch
					Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Found active batch" ) );

					//Find Step and get information
					for( int j = 0; j < stepinformations.Count; j++ ) {
						Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Check step: {0} Batch: {1} Value: {2}", stepinformations[j].StepName, stepinformations[j].BatchName, batches[i] ) );
						// Entries of other batches and steps that have not begun are passed over.
						if( stepinformations[j].BatchName == batches[i] && stepinformations[j].StepTimes.begin != DateTime.MinValue ) {

							Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Found step in batch, see if step should be used, Start: {0} End: {1}", stepinformations[j].StepTimes.begin, stepinformations[j].StepTimes.end ) );

							// Given steps A and B started and C not started, A is skipped because
							// B has begun, and B's phase is returned because C has no begin yet.
							// Given A started, B not and C started, A's phase is returned.
							if( ( j + 1 ) < stepinformations.Count ) {
								if( stepinformations[j + 1].StepTimes.begin == DateTime.MinValue || stepinformations[j + 1].BatchName != batches[i] ) {
									//Next step doesn't have a start time or belongs to another batch, so use current step.

									Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Next step doesn't have a start time, use current step. Return configured phase Name: {0}", stepinformations[j].PhaseName ) );

									//This is the step
									return stepinformations[j].PhaseName;
								}
							} else {
								//Last step in information list, use this until batch is finished

								Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Last step in information list, use this until batch is finished. Return configured phase Name: {0}", stepinformations[j].PhaseName ) );

								//This is the step
								return stepinformations[j].PhaseName;
							}
						}
					}
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticPhaseID: Return empty string" ) );

			return null;
		}

		/// <summary>
		/// Builds the same step list as GetCurrentSyntheticPhaseID. For each sample point it takes
		/// the first batch covering the point, then picks the latest step of that batch that has
		/// begun at or before the point. The step's phase name is stored; points without a match
		/// stay null.
		/// </summary>
		public object[] GetHistoricalSyntheticPhaseID( DateTime beginParameter, TimeSpan interval, int numObservations ) {
			DateTime dateBegin = beginParameter.ToLocalTime();
			DateTime dateEnd = dateBegin.AddSeconds ( interval.TotalSeconds * ( numObservations - 1 ) );

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Trying to get batches between {0} and {1}", dateBegin, dateEnd ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateEnd );

			List<StepInformation> stepinformations = new List<StepInformation>();

			BatchTimes[] batchtimes = new BatchTimes[batches.Length];
			for( int n = 0; n < batches.Length; n++ ) {
				//Get batch time
				batchtimes[n] = GetBatchTimes ( batches[n], DateTime.Now );
				//Get step times and store in a list, together with configured Phase Name and current batch name
				foreach( PhaseValueConfig phasevalue in PhaseValues ) {
					string phasename = phasevalue.Name;
					foreach( StepConfig stepconfig in phasevalue.StepConfigs ) {
						string stepname = stepconfig.Name;
						int stepinstance = stepconfig.Instance;

						BatchTimes steptimes = GetStepTimes ( batches[n], stepname, stepinstance );

						Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: StepInformation - Batch: {0} Phase Name: {1} Step: {2} Start: {3} End: {4}", batches[n], phasename, stepname, steptimes.begin, steptimes.end ) );

						//Handle use end time as start time
						if( stepconfig.UseEndTimeAsStartTime == true )
							stepinformations.Add ( new StepInformation ( batches[n], phasename, stepname, new BatchTimes ( steptimes.end ), true ) );
						else
							stepinformations.Add ( new StepInformation ( batches[n], phasename, stepname, steptimes, false ) );
					}
				}
			}

			object[] values = new object[numObservations];
			for( int i = 0; i < numObservations; i++ ) {
				// Set once a phase is found, so later batches are not checked for this point. If a
				// batch covers the point but none of its steps apply, the next batch is tried.
				bool done = false;
				DateTime dateTime = dateBegin.AddSeconds ( interval.TotalSeconds * i );
				for( int j = 0; j < batchtimes.Length; j++ ) {
					Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Check time: {0} against batch: {1} Start: {2} End: {3}", dateTime, batches[j], batchtimes[j].begin, batchtimes[j].end ) );
					// Same covering rule as the batch id history: inclusive begin and end, or an
					// open end.
					if( ( dateTime >= batchtimes[j].begin && dateTime <= batchtimes[j].end ) ||
					    ( dateTime >= batchtimes[j].begin && batchtimes[j].end == DateTime.MinValue ) ) {
						//This is the batch
						Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Time is in the interval for the batch" ) );
						//Find Step and get information
						for( int k = 0; k < stepinformations.Count; k++ ) {
							Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Check step: {0} Batch: {1} Value: {2}", stepinformations[k].StepName, stepinformations[k].BatchName, batches[j] ) );
							if( stepinformations[k].BatchName == batches[j] ) {
								//This is the batch
								Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Found step in batch, now see if time is in the step interval, Start: {0} End: {1}", stepinformations[k].StepTimes.begin, stepinformations[k].StepTimes.end ) );
								//Check if step has start time and if date time is in the step interval
								if( stepinformations[k].StepTimes.begin != DateTime.MinValue && dateTime >= stepinformations[k].StepTimes.begin ) {
									if( ( k + 1 ) < stepinformations.Count ) {
										//Check if next step also applies to the time
										if( stepinformations[k + 1].StepTimes.begin != DateTime.MinValue && dateTime >= stepinformations[k + 1].StepTimes.begin && stepinformations[k + 1].BatchName == batches[j] ) {
											//Time is in interval for next step, use next step instead
											Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Don't use this step, time: {0} Next step start: {1} Next step batch: {2}", dateTime, stepinformations[k + 1].StepTimes.begin, stepinformations[k + 1].BatchName ) );
											continue;
										}
										//This is the step
										Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Time is in the interval for the step, return configured Phase Name: {0}", stepinformations[k].PhaseName ) );

										values[i] = stepinformations[k].PhaseName;
										done = true;
										break;
									} else if( ( k + 1 ) == stepinformations.Count ) {
										//Last step in information list, use this step on all further dates

										//This is the step
										Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Last step in the step information list. Time is in the interval for the step, return configured Phase Name: {0}", stepinformations[k].PhaseName ) );

										values[i] = stepinformations[k].PhaseName;
										done = true;
										break;
									}
								}
							}
						}
						//Stop looking for batches if step was found
						if( done == true )
							break;
					}
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticPhaseID: Return data" ) );

			return values;
		}

		/// <summary>
		/// Recursive search for a step under one subbatch. The level counter starts at 1 for
		/// top-level subbatches, and the step must sit exactly one level below this node. For
		/// example, a node at SubLevel 2 descends through levels 1 and 2 without checking names and
		/// matches name and instance at level 3. The first match in depth-first order fills the
		/// times.
		/// </summary>
		private bool GetSubStepTimes( AtBatch21ApplicationInterface.Subbatch subbatchParameter, int sublevelParameter, ref BatchTimes steptimesParameter, string stepNameParameter, int instanceParameter, string batchIdParameter ) {
			//Found level
			if( sublevelParameter == ( SubLevel + 1 ) ) {
				if( subbatchParameter.Name == stepNameParameter
				    && subbatchParameter.Instance == instanceParameter ) {
					try {
						// Begin is read before end, so when reading end throws, begin is already
						// set and the step still counts as found.
						steptimesParameter.begin = (DateTime)subbatchParameter.Characteristics.Item ( Area.StartTimeCharacteristic, 0 ).Value;
						steptimesParameter.end = (DateTime)subbatchParameter.Characteristics.Item ( Area.EndTimeCharacteristic, 0 ).Value;
					} catch( Exception e ) {
						//No end time, this must be current batch
						Connection.LogMessage ( string.Format ( "Node::GetSubStepTimes: Couldn't find end time for: {0} Exception: {1}", subbatchParameter.Name, e.Message ) );
					}
					// Reports found even if neither time could be read, which stops the search at
					// this subbatch.
					return true;
				}
			} else {
				bool result = false;
				foreach( AtBatch21ApplicationInterface.Subbatch subbatch in subbatchParameter.Subbatches ) {
					result = GetSubStepTimes ( subbatch, sublevelParameter + 1, ref steptimesParameter, stepNameParameter, instanceParameter, batchIdParameter );
					if( result == true )
						return result;
				}
				return result;
			}
			// Reached when the name or instance at the target level does not match.
			return false;
		}

		/// <summary>
		/// Looks up the batch by id from the root and searches each top-level subbatch for the
		/// step. The first match is returned. If nothing is found, or any failure is logged, the
		/// result is a newly constructed BatchTimes.
		/// </summary>
		public BatchTimes GetStepTimes( string batchIdParameter, string stepNameParameter, int instanceParameter ) {
			try {
				AtBatch21ApplicationInterface.BatchList batchList = GetBatchFromTopNode ( batchIdParameter );
				// A count other than one is only logged; every returned batch is still searched.
				if( batchList.Count != 1 )
					Connection.LogMessage ( string.Format ( "Node::GetStepTimes: GetBatchFromTopNode should only return one batch, returned {0} batches", batchList.Count ) );
				foreach( AtBatch21ApplicationInterface.Batch batch in batchList ) {
					BatchTimes steptimes = new BatchTimes();

					foreach( AtBatch21ApplicationInterface.Subbatch subbatch in batch.Subbatches ) {
						//Start looking downward in the branch

						if( GetSubStepTimes ( subbatch, 1, ref steptimes, stepNameParameter, instanceParameter, batchIdParameter ) ) {
							return steptimes;
						}
					}
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetStepTimes: Failed to find times for step: {0} Batch: {1} Node: {2} Level: {3} Exception: {4}", stepNameParameter, batchIdParameter, Name, SubLevel, e.Message ) );
			}
			Connection.LogMessage ( string.Format ( "Node::GetStepTimes: Didn't find times for step: {0} Batch: {1} Node: {2} Level: {3}", stepNameParameter, batchIdParameter, Name, SubLevel ) );
			return new BatchTimes();
		}

		/// <summary>
		/// Finds the running batch as GetCurrentSyntheticBatchID does, but returns that batch's
		/// area filter characteristic value instead of its id. Returns null only when no batch is
		/// running; a running batch without a readable value yields string.Empty.
		/// </summary>
		public object GetCurrentSyntheticFilterID() {
			//Get current time
			DateTime dateBegin = DateTime.Now;

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticFilterID: Trying to get active batch between {0} and {1}", dateBegin, dateBegin ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateBegin );

			BatchTimes[] batchtimes = new BatchTimes[batches.Length];

			for( int lcv = 0; lcv < batches.Length; lcv++ )
				batchtimes[lcv] = GetBatchTimes ( batches[lcv], dateBegin );

			//Find batch
			for( int i = 0; i < batchtimes.Length; i++ ) {
				Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticFilterID: Check batch: {0} Start: {1} End: {2}", batches[i], batchtimes[i].begin, batchtimes[i].end ) );
				if( batchtimes[i].begin != DateTime.MinValue && batchtimes[i].end == DateTime.MinValue ) {
					//This is the batch
					string result = GetAreaFilterValue ( batches[i] );
					Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticFilterID: Return area filter value: {0}", result ) );
					return result;
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetCurrentSyntheticFilterID: Return empty string" ) );
			return null;
		}

		/// <summary>
		/// Same sampling as GetHistoricalSyntheticBatchID, but each covered point gets the covering
		/// batch's area filter value.
		/// </summary>
		public object[] GetHistoricalSyntheticFilterID( DateTime beginParameter, TimeSpan interval, int numObservations ) {
			//Get current time
			DateTime dateCurrent = DateTime.Now;
			DateTime dateBegin = beginParameter.ToLocalTime();
			DateTime dateEnd = dateBegin.AddSeconds ( interval.TotalSeconds * ( numObservations - 1 ) );

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticFilterID: Trying to get batches between {0} and {1}", dateBegin, dateEnd ) );
			//GetActiveBatches will trigger the last in list function
			string[] batches = GetActiveBatches ( dateBegin, dateEnd );

			string[] areafiltervalues = new string[batches.Length];

			BatchTimes[] batchtimes = new BatchTimes[batches.Length];
			for( int lcv = 0; lcv < batches.Length; lcv++ ) {
				batchtimes[lcv] = GetBatchTimes ( batches[lcv], dateCurrent );
				// Filter values are read once per batch before sampling, not once per sample
				// point.
				areafiltervalues[lcv] = GetAreaFilterValue ( batches[lcv] );
			}

			object[] values = new object[numObservations];
			for( int i = 0; i < numObservations; i++ ) {
				DateTime dateTime = dateBegin.AddSeconds ( interval.TotalSeconds * i );
				for( int j = 0; j < batchtimes.Length; j++ ) {
					Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticFilterID: Check time: {0} against batch: {1} Start: {2} End: {3} ", dateTime, batches[j], batchtimes[j].begin, batchtimes[j].end ) );
					if( ( dateTime >= batchtimes[j].begin && dateTime <= batchtimes[j].end ) ||
					    ( dateTime >= batchtimes[j].begin && batchtimes[j].end == DateTime.MinValue ) ) {
						Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticFilterID: Time point is in the interval of this batch" ) );
						//This is the batch
						values[i] = areafiltervalues[j];
						break;
					}
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetHistoricalSyntheticFilterID: Return data" ) );
			return values;
		}

		/// <summary>
		/// Walks up until it reaches the node whose SubLevel equals the requested level and returns
		/// that node's Name. Returns null if the root is passed without a match.
		/// GetParentNodeInstance, GetParentNodeFilterTag and GetParentNodeFilterCompareValues walk
		/// up the same way.
		/// </summary>
		private string GetParentNodeName( int sublevelParameter ) {
			if( sublevelParameter == SubLevel )
				return Name;
			else {
				if( ParentNode != null )
					return ParentNode.GetParentNodeName ( sublevelParameter );
				else
					return null;
			}
		}

		/// <summary>
		/// Returns 0 when no ancestor has the level, which the instance checks treat as accepting
		/// any instance.
		/// </summary>
		private int GetParentNodeInstance( int sublevelParameter ) {
			if( sublevelParameter == SubLevel )
				return Instance;
			else {
				if( ParentNode != null )
					return ParentNode.GetParentNodeInstance ( sublevelParameter );
				else
					return 0;
			}
		}

		private string GetParentNodeFilterTag( int sublevelParameter ) {
			if( sublevelParameter == SubLevel )
				return FilterTag;
			else {
				if( ParentNode != null )
					return ParentNode.GetParentNodeFilterTag ( sublevelParameter );
				else
					return null;
			}
		}

		private string[] GetParentNodeFilterCompareValues( int sublevelParameter ) {
			if( sublevelParameter == SubLevel )
				return filterCompareValues;
			else {
				if( ParentNode != null )
					return ParentNode.GetParentNodeFilterCompareValues ( sublevelParameter );
				else
					return null;
			}
		}

		/// <summary>
		/// Applies the filter of the ancestor node at the given level to a subbatch. With no filter
		/// tag, everything passes. Otherwise, the characteristic named by the tag must equal one
		/// compare value exactly. Any exception, such as a missing characteristic, makes the
		/// subbatch fail.
		/// </summary>
		private bool NodeFilter( AtBatch21ApplicationInterface.Subbatch subbatchParameter, int sublevelParameter ) {
			try {
				if( string.IsNullOrEmpty ( GetParentNodeFilterTag ( sublevelParameter ) ) )
					return true;
				Connection.LogMessage ( string.Format ( "Node::NodeFilter: Trying to get filter value from Tag: {0} Node: {1} level: {2}", GetParentNodeFilterTag ( sublevelParameter ), subbatchParameter.Name, sublevelParameter ) );
				string value = subbatchParameter.Characteristics.Item ( GetParentNodeFilterTag ( sublevelParameter ), 0 ).Value;
				foreach( string filter in GetParentNodeFilterCompareValues ( sublevelParameter ) ) {
					Connection.LogMessage ( string.Format ( "Node::NodeFilter: Configured filter: {0} Value: {1}", filter, value ) );
					if( filter == value ) {
						Connection.LogMessage ( string.Format ( "Node::NodeFilter: Filter matches" ) );
						return true;
					}
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::NodeFilter: Failed to verify sub node: {0} Exception: {1}", subbatchParameter.Name, e.Message ) );
			}
			return false;
		}

		/// <summary>
		/// Matches a subbatch against the ancestor configured at the same level by name, instance
		/// and filter. Once the level reaches this node's own SubLevel, a match is final.
		/// Otherwise, it recurses into the child subbatches at the next level and succeeds if any
		/// child path reaches this node's level. For example, a node at level 2 needs a matching
		/// level 1 subbatch with a matching level 2 child.
		/// </summary>
		private bool IsSubBatchValid( AtBatch21ApplicationInterface.Subbatch subbatchParameter, int sublevelParameter ) {
			try {
				bool filtered = NodeFilter ( subbatchParameter, sublevelParameter );
				bool name = ( subbatchParameter.Name == GetParentNodeName ( sublevelParameter ) );
				//Use instance if one is configured otherwise it is enough with name and filter
				bool instance = ( GetParentNodeInstance ( sublevelParameter ) > 0 ? ( GetParentNodeInstance ( sublevelParameter ) == subbatchParameter.Instance ) : true );
				if( name && instance && filtered ) {
					if( sublevelParameter == SubLevel )
						return true;
					else {
						bool result = false;
						foreach( AtBatch21ApplicationInterface.Subbatch subbatch in subbatchParameter.Subbatches ) {
							result = IsSubBatchValid ( subbatch, sublevelParameter + 1 );
							if( result == true )
								return result;
						}
						return result;
					}
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::IsSubBatchValid: Failed to verify sub node: {0} Exception: {1}", subbatchParameter.Name, e.Message ) );
			}
			return false;
		}

		/// <summary>
		/// Only the root builds the query; every other node delegates upward. The shared
		/// Area.BatchQuery is cleared first so that conditions left by an earlier query, including
		/// the one in GetBatchFromTopNode, do not carry over. On failure, an empty BatchList is
		/// returned.
		/// </summary>
		private AtBatch21ApplicationInterface.BatchList GetActiveBatchesListFromTopNode( DateTime begin, DateTime end ) {
			try {
				AtBatch21ApplicationInterface.BatchList batchList;
				if( ParentNode != null ) {
					batchList = ParentNode.GetActiveBatchesListFromTopNode ( begin, end );
				} else {
					AtBatch21ApplicationInterface.BatchQuery batchQuery = Area.BatchQuery;
					batchQuery.Clear();

					if( Dialect == DialectEnum.Standard ) {
						batchQuery.CharacteristicConditions.Add ( Area.StartTimeCharacteristic, 1, atOperatorEnum.atLessThanOrEqual, end, null, 1, null, 1, null, 1, null, 1 );
						batchQuery.CharacteristicConditions.Add ( Status, 1, atOperatorEnum.atEqual, StatusValueRunning, null, 1, null, 1, null, 1, null, 1 );

						batchQuery.CharacteristicConditions.Add ( Area.EndTimeCharacteristic, 1, atOperatorEnum.atGreaterThanOrEqual, begin, null, 1, null, 1, null, 1, null, 1 );
						// With the conditions numbered in the order added, a batch is kept if it
						// started no later than end and either still has the running status value
						// or ended at or after begin.
						batchQuery.CharacteristicConditions.Clause = "1 AND (2 OR 3)";
					} else {
						//Dialect ExitStatus
						batchQuery.CharacteristicConditions.Add ( Area.StartTimeCharacteristic, 1, atOperatorEnum.atLessThanOrEqual, end, null, 1, null, 1, null, 1, null, 1 );

						batchQuery.CharacteristicConditions.Add ( Status, 1, atOperatorEnum.atNotEqual, "SUCCESSFUL", null, 1, null, 1, null, 1, null, 1 );
						batchQuery.CharacteristicConditions.Add ( Status, 1, atOperatorEnum.atNotEqual, "UNSUCCESSFUL", null, 1, null, 1, null, 1, null, 1 );

						batchQuery.CharacteristicConditions.Add ( Area.EndTimeCharacteristic, 1, atOperatorEnum.atGreaterThanOrEqual, begin, null, 1, null, 1, null, 1, null, 1 );
						// For this dialect, a batch is kept if it started no later than end and
						// either its status is neither SUCCESSFUL nor UNSUCCESSFUL, or it ended at
						// or after begin.
						batchQuery.CharacteristicConditions.Clause = "1 AND ((2 AND 3) OR 4)";
					}

					batchList = batchQuery.Get();
					Connection.LogMessage ( string.Format ( "Node::GetActiveBatchesListFromTopNode: Get batch list from {0} to {1} returned {2} node(s)", begin, end, batchList.Count ) );
				}
				return batchList;
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetActiveBatchesListFromTopNode: Failed to get batches from {0} to {1}. Exception: {2}", begin, end, e.Message ) );
			}
			return new BatchList();
		}

		/// <summary>
		/// Returns the root's BatchID, the characteristic that holds the batch id on top-level
		/// batches.
		/// </summary>
		private string GetAreaBatchID() {
			if( ParentNode != null ) {
				return ParentNode.GetAreaBatchID();
			} else {
				return BatchID;
			}
		}


		private string GetAreaFilterTag () {
			if ( ParentNode != null ) {
				return ParentNode.GetAreaFilterTag();
			} else {
				return FilterTag;
			}
		}

		private string[] GetAreaFilterCompareValues () {
			if ( ParentNode != null ) {
				return ParentNode.GetAreaFilterCompareValues ();
			} else {
				return filterCompareValues;
			}
		}

		/// <summary>
		/// The area filter counts as configured only when the root has a non-empty
		/// FilterCompareValue; the filter tag itself is not checked here.
		/// </summary>
		private bool IsAreaFilterConfigured () {
			if ( ParentNode != null ) {
				return ParentNode.IsAreaFilterConfigured ();
			} else {
				return ( !string.IsNullOrEmpty ( FilterCompareValue ) );
			}
		}

		/// <summary>
		/// A batch passes when no area filter is configured, or when its root filter tag
		/// characteristic equals one of the root compare values. Exceptions are not caught here; in
		/// GetActiveBatches they only skip the batch being checked.
		/// </summary>
		private bool CheckAreaFilter ( AtBatch21ApplicationInterface.Batch batchParameter ) {
			if ( IsAreaFilterConfigured () ) {
				Connection.LogMessage ( string.Format ( "Node::CheckAreaFilter: Trying to get filter value from Tag: {0} for Area: {1}", GetAreaFilterTag (), batchParameter.Area.Name ) );
				string value = batchParameter.Characteristics.Item ( GetAreaFilterTag (), 0 ).Value;
				Connection.LogMessage ( string.Format ( "Node::CheckAreaFilter: Filter value: {0}", value ) );
				foreach( string filter in GetAreaFilterCompareValues () ) {
					Connection.LogMessage ( string.Format ( "Node::CheckAreaFilter: Filter: {0} Value: {1}", filter, value ) );
					if( filter == value ) {
						Connection.LogMessage ( string.Format ( "Node::CheckAreaFilter: Filter matches" ) );
						return true;
					}
				}
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Returns the root filter tag characteristic from the first batch found for the id.
		/// Returns string.Empty when no batch is found or the read fails.
		/// </summary>
		private string GetAreaFilterValue( string batchId ) {
			try {
				AtBatch21ApplicationInterface.BatchList activeBatchList = GetBatchFromTopNode ( batchId );

				foreach( AtBatch21ApplicationInterface.Batch batch in activeBatchList ) {
					string value = batch.Characteristics.Item ( GetAreaFilterTag (), 0 ).Value;
					Connection.LogMessage ( string.Format ( "Node::GetAreaFilterValue: Found filter value: {0} for batch: {1} using filter tag: {2}", value, batchId, GetAreaFilterTag () ) );
					return value;
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetAreaFilterValue: Failed to find filter value for batch: {0} Node: {1} Level: {2} Exception: {3}", batchId, Name, SubLevel, e.Message ) );
			}
			Connection.LogMessage ( string.Format ( "Node::GetAreaFilterValue: Didn't find filter value for batch: {0} Node: {1} Level: {2}", batchId, Name, SubLevel ) );
			return string.Empty;
		}

		/// <summary>
		/// Turns the root's active batch list into batch ids in query order. Each batch must pass
		/// the area filter. Batches from a level 0 node are added directly, while a deeper node
		/// adds a batch only if some top-level subbatch leads to a valid path down to its level. A
		/// batch whose check throws is logged and skipped, and the remaining batches are still
		/// processed.
		/// </summary>
		public string[] GetActiveBatches(DateTime begin, DateTime end) {
			//Conditions
			//Status is running e.g. not Successful or Unsuccessful
			//Batch has started (exists)
			//When application is stopped, the running batches will still report status Running but EndTime will be
			//set to the current time

			//check slot in topnode
			//check node id and status value and station name(beginning at subblockid + 1)

			List<string> batches = new List<string>();

			AtBatch21ApplicationInterface.BatchList activeBatchList = GetActiveBatchesListFromTopNode ( begin, end );

			//present status and station for every slot on next level
			foreach( AtBatch21ApplicationInterface.Batch batch in activeBatchList ) {
				try {
					if( CheckAreaFilter ( batch ) ) {
						Connection.LogMessage ( string.Format ( "Node::GetActiveBatches: Trying to get batch name for Area: {0}", batch.Area.Name ) );
						// Every node reads the id using the root's BatchID characteristic name,
						// whatever its own BatchID holds.
						string value = batch.Characteristics.Item ( GetAreaBatchID(), 0 ).Value;
						Connection.LogMessage ( string.Format ( "Node::GetActiveBatches: Batch name: {0}", value ) );
						if( SubLevel == 0 ) {
							batches.Add ( value );
							Connection.LogMessage ( string.Format ( "Node::GetActiveBatches: Added batch: {0} Area: {1} Level: 0", value, batch.Area.Name ) );
						} else {
							foreach( AtBatch21ApplicationInterface.Subbatch subbatch in batch.Subbatches ) {
								if( IsSubBatchValid ( subbatch, 1 ) ) {
									batches.Add ( value );
									Connection.LogMessage ( string.Format ( "Node::GetActiveBatches: Added batch: {0} Node: {1} Level {2}", value, subbatch.Name, SubLevel ) );
									// One matching subbatch is enough; the id is added at most
									// once per batch even if several subbatches match.
									break;
								}
							}
						}
					}
				} catch( Exception e ) {
					Connection.LogMessage ( string.Format ( "Node::GetActiveBatches Exception: {0}", e.Message ) );
				}
			}

			Connection.LogMessage ( string.Format ( "Node::GetActiveBatches: Found {0} batches", batches.Count ) );

			return batches.ToArray();
		}

		/// <summary>
		/// Root-only query for batches whose BatchID characteristic equals the id. A count other
		/// than one is logged, but the list is returned unchanged. Callers either scan all entries
		/// or use the first. On failure, an empty BatchList is returned.
		/// </summary>
		private AtBatch21ApplicationInterface.BatchList GetBatchFromTopNode( string batchId ) {
			try {
				AtBatch21ApplicationInterface.BatchList batchList;
				if( ParentNode != null ) {
					batchList = ParentNode.GetBatchFromTopNode ( batchId );
				} else {
					AtBatch21ApplicationInterface.BatchQuery batchQuery = Area.BatchQuery;
					batchQuery.Clear();

					batchQuery.CharacteristicConditions.Add ( BatchID, 1, atOperatorEnum.atEqual, batchId, null, 1, null, 1, null, 1, null, 1 );

					batchList = batchQuery.Get();
					if( batchList.Count != 1 )
						Connection.LogMessage ( string.Format ( "Node::GetBatchFromTopNode: For batch {0} should only return one node, returned {1} node(s)", batchId, batchList.Count ) );
				}
				return batchList;
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetBatchFromTopNode: Failed to get node(s) for batch: {0} Exception: {1}", batchId, e.Message ) );
			}
			return new BatchList();
		}


		/// <summary>
		/// Finds the subbatch at this node's own level whose name and instance match, without
		/// applying the node filters that IsSubBatchValid checks. It reads begin then end, so a
		/// failure reading end still leaves begin set and counts as found. Above the target level,
		/// it recurses into child subbatches and stops at the first match.
		/// </summary>
		private bool GetSubBatchTimes( AtBatch21ApplicationInterface.Subbatch subbatchParameter, int sublevelParameter, ref BatchTimes batchtimesParameter, string batchIdParameter ) {
			try {
				//Found level
				if( sublevelParameter == SubLevel ) {
					//Use instance if one is configured otherwise it is enough with name and filter
					bool instance = ( GetParentNodeInstance ( sublevelParameter ) > 0 ? ( GetParentNodeInstance ( sublevelParameter ) == subbatchParameter.Instance ) : true );
					bool name = ( subbatchParameter.Name == GetParentNodeName ( sublevelParameter ) );
					if( name && instance ) {
						try {
							batchtimesParameter.begin = (DateTime)subbatchParameter.Characteristics.Item ( Area.StartTimeCharacteristic, 0 ).Value;
							batchtimesParameter.end = (DateTime)subbatchParameter.Characteristics.Item ( Area.EndTimeCharacteristic, 0 ).Value;
						} catch( Exception e ) {
							//No end time, this must be current batch
							Connection.LogMessage ( string.Format ( "Node::GetSubBatchTimes: Couldn't find end time for: {0} Exception: {1}", subbatchParameter.Name, e.Message ) );
						}
						return true;
					}
				} else {
					bool result = false;
					foreach( AtBatch21ApplicationInterface.Subbatch subbatch in subbatchParameter.Subbatches ) {
						result = GetSubBatchTimes ( subbatch, sublevelParameter + 1, ref batchtimesParameter, batchIdParameter );
						if( result == true )
							return result;
					}
					return result;
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetSubBatchTimes: Failed to find times for batch: {0} Node: {1} Level: {2} Exception: {3}", batchIdParameter, Name, SubLevel, e.Message ) );
			}
			return false;
		}

		//Returns a struct containing begin and end
		public BatchTimes GetBatchTimes( string batchId, DateTime hint ) {
			try {
				AtBatch21ApplicationInterface.BatchList activeBatchList = GetBatchFromTopNode ( batchId );

				if( activeBatchList.Count > 0 ) {
					foreach( AtBatch21ApplicationInterface.Batch batch in activeBatchList ) {
						if( SubLevel == 0 ) {
							//Top node is the batch
							try {
								DateTime begin = (DateTime)batch.Characteristics.Item ( Area.StartTimeCharacteristic, 0 ).Value;
								DateTime end = (DateTime)batch.Characteristics.Item ( Area.EndTimeCharacteristic, 0 ).Value;
								return new BatchTimes ( begin, end );
							} catch( Exception e ) {
								//No end time, this must be current batch
								Connection.LogMessage ( string.Format ( "Node::GetBatchTimes: Couldn't find end time for: {0} Exception: {1}", batchId, e.Message ) );
								// Begin is read again because the first attempt may have thrown on
								// end. If begin itself cannot be read, the exception reaches the
								// outer handler.
								DateTime begin = (DateTime)batch.Characteristics.Item ( Area.StartTimeCharacteristic, 0 ).Value;
								return new BatchTimes ( begin );
							}
						} else {
							BatchTimes batchtimes = new BatchTimes();
							// If no subbatch of this batch matches, the loop goes on to the next
							// batch in the list.
							foreach( AtBatch21ApplicationInterface.Subbatch subbatch in batch.Subbatches ) {
								//Start looking downwards
								if( GetSubBatchTimes ( subbatch, 1, ref batchtimes, batchId ) ) {
									return batchtimes;
								}
							}
						}
					}
				}
			} catch( Exception e ) {
				Connection.LogMessage ( string.Format ( "Node::GetBatchTimes: Failed to find times for batch: {0} Node: {1} Level: {2} Exception: {3}", batchId, Name, SubLevel, e.Message ) );
			}
			Connection.LogMessage ( string.Format ( "Node::GetBatchTimes: Didn't find times for batch: {0} Node: {1} Level: {2}", batchId, Name, SubLevel ) );
			return new BatchTimes ();
		}
	}
}
